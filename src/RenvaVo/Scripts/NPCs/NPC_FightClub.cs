/*
 * An NPC whose "FightClub_Shop" index plays its dialogue and then opens the fight menu for its
 * Encounter. The menu opens only when the encounter's error check returns null; the encounter
 * quests are checked first. The player is set as the fighter and the spawned enemies as the foes.
 */
using System.Collections;
using Menu;
using NaughtyAttributes;
using UnityEngine;

public class NPC_FightClub : NPC
{
    public MenuWindow menuPrefab;
    public Encounter Encounter;

    public void OpenMenu()
    {
        if (active == false) return;
        if (Encounter.ErrorCheckEncounter() != null) return;

        QuestHandler.instance.CheckEncounterQuests(Encounter);
		
        // Only the first spawned enemy is switched on here; the whole list goes to the menu.
        var enem0 = Encounter.spawnedEnemies[0];
        enem0.gameObject.SetActive(true);
		
        var window = Instantiate(menuPrefab);
        var menu = window.GetComponentInChildren<FightclubMenu>();
        menu.fighter = Player.instance;
        menu.enemies = Encounter.spawnedEnemies;
        menu.encounter = Encounter;

        window.OpenWindow();
    }

    public override void Interact()
    {
        switch (currentDialogueIndex)
        {
            case "FightClub_Shop":
                StartCoroutine(OpenFightClubMenuRoutine());
                break;
            default:
                base.Interact();
                break;
        }
    }

    public IEnumerator OpenFightClubMenuRoutine()
    {
        yield return StartCoroutine(Dialogue.DialogueCoroutine(this, currentDialogueIndex));
        OpenMenu();
    }
}
