using UnityEngine;
using TMPro;
using UnityEngine.Events;

using Rewired;

public class TestGymPanel : MenuWindow {
    public Event pressed;
    public Rewired.ReInput.PlayerHelper _input;
    public Rewired.ReInput.PlayerHelper input {
        get {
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
            if (GameDataStorage.playTestMode == true)
                GameDataStorage.currentMenu = this;
        }
    }

    public void OpenFightclubMenu() {
        Player.instance.playerUI.OpenFightclubMenu(DataLookup.LookUpMidBoss("enging"));
    }

    public void RespawnLastEncounter() {
        MidbossDirector.LoadEncounter(MidbossData.lastEncounter);
    }

    public void ClearEncounterPit() {
        if (EncounterChamber.main) {
            if (EncounterChamber.main.activeScene == null)
                EncounterChamber.main.activeScene = EncounterChamber.main.proceduralEncounterPrefab;
            EncounterChamber.main.ClearEncounterPit();
        }
    }

    public void TestLuck() {
        Encounter e = MidbossStorage.CreateEncounter();
        Debug.Log("RANDOM ENCOUNTER\nDownwind Rival: " + e.downwindBoss.ID
        + "\nUpwind Rival: " + e.upwindBoss.ID
        + "\n\nArena: " + (e.customArena ? e.customArena.arenaName : "none")
        + "\nFreq/Term Factor: " + e.freqTermFactor
        + "\nTerm/Freq Factor: " + e.termFreqFactor
        + "\nTerm/Term Factor: " + e.termTermFactor
        + "\nFogMod: " + e.fogMod
        + "\n\nChallenge: " + e.challenge
        + "\nBonus: +" + e.bonus.bloodstars + " bloodstars");
    }


    public void ToggleBrain() {
        MenuStarfield.showBrain = !MenuStarfield.showBrain;
    }
}
