/*
 * A debug gym window with actions for testing encounters: open the fight club menu, reload or
 * despawn an encounter, log a random encounter, and toggle the brain display.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

using Rewired;

public class TestGymPanel : MenuWindow {
    public Event pressed;
    public Rewired.ReInput.PlayerHelper _input;
    public Rewired.ReInput.PlayerHelper input {
        get {
            // Falls back to ReInput.players on the first read and keeps it.
            return _input ?? (_input = Rewired.ReInput.players);
        }
        set {
            _input = value;
        }
    }

    public Encounter e;

    public override void Awake() {

        base.Awake();
        if (Application.isPlaying) {
            // It becomes the current menu only during play with play test mode on.
            if (GameDataStorage.playTestMode == true)
                GameDataStorage.currentMenu = this;
        }
    }

    public void OpenFightclubMenu() {
        GUIManager.instance.OpenFightclubMenu(DataLookup.LookUpMidBoss("enging"));
    }

    public void RespawnLastEncounter() {
        e.ReloadEncounter();
    }

    public void ClearEncounterPit() {
        if (e) {
            // An empty encounter is filled with the "enging" mid boss before despawning; nothing
            // happens when e is unset.
            if (e.encounter == null)
                e.encounter = DataLookup.LookUpMidBoss("enging");
            e.DespawnEncounter();
        }
    }

    public void TestLuck() {
        // The int overload of Range excludes the top, so any index is valid; the chosen entry
        // needs at least one enemy spawn.
        EncounterData e = DataLookup.encounters[Random.Range(0, DataLookup.encounters.Length)];
        Debug.Log("RANDOM ENCOUNTER\nFirst Rival: " + e.enemySpawns[0].enemyPrefab.name
        + "\nLast Rival: " + e.enemySpawns[e.enemySpawns.Length - 1].enemyPrefab.name
        + "\n\nEncounter: " + e.displayName
        + "\nEnemies: " + e.enemySpawns.Length
        + "\n\n" + e.description);
    }


    public void ToggleBrain() {
        GameDataStorage.showBrain = !GameDataStorage.showBrain;
    }
}
