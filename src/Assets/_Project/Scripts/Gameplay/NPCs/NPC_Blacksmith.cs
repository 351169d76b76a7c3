/*
 * A shopkeeper that sells fork upgrades. With the "Kong" dialogue index it plays that dialogue to
 * its end, then opens the blacksmith menu, which gets a reference back to this NPC.
 * OnUpgradePressed charges the upgradeCosts entry for the current fork level and raises that
 * level. It shows the menu's failure window instead when nothing is left to buy or the cost can't
 * be taken. It uses the menu field, so OpenMenu must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using Menu;
using NaughtyAttributes;
using UnityEngine;

public class NPC_Blacksmith : NPC_Shopkeeper
{
    public MenuWindow menuPrefab;
    // What each fork upgrade costs, from the first
    public Cost[] upgradeCosts;
    Menu_Blacksmith menu;

    // The upgrades bought so far: the crab's fork starts at level 1
    public int lastUnlockIndex { get { return Player.instance.forkLevel - 1; } }

    // The crab holds a fork the blacksmith can still upgrade, and can pay for it
    public bool isHoldingUpgradeable
    {
        get
        {
            // Example with three costs: fork level 2 checks costs[1]; level 4 gives index 3, which
            // equals Length, so false. Level 0 fails the first test before a −1 index is read.
            return Player.instance.forkLevel > 0 && lastUnlockIndex < upgradeCosts.Length && upgradeCosts[lastUnlockIndex].playerCanAfford;
        }
    }

    public void OnUpgradePressed()
    {
        // The || short-circuits, so TakeCost only charges when an upgrade is available and
        // affordable.
        if (!isHoldingUpgradeable || !upgradeCosts[lastUnlockIndex].TakeCost())
        {
            menu.failureWindow.OpenWindow();
            return;
        }
        Player.instance.forkLevel++;
        Player.instance.SetupForks();
        // Writes the new tier into the current save file so it outlasts the session.
        CrabFile.current.inventoryData.stats.forkTier = Player.instance.forkLevel;
        menu.StartCoroutine(menu.SuccessRoutine());
    }

    public Menu_Blacksmith OpenMenu()
    {
        var window = Instantiate(menuPrefab);
        var menu = window.GetComponentInChildren<Menu_Blacksmith>();
        menu.blacksmith = this;
        this.menu = menu;
        window.OpenWindow();
        return menu;
    }

    public override void Interact()
    {
        switch (currentDialogueIndex)
        {
            case "Kong":
                StartCoroutine(OpenTechniqueShopRoutine());
                break;
            default:
                base.Interact();
                break;
        }
    }

    public IEnumerator OpenTechniqueShopRoutine()
    {
        yield return StartCoroutine(Dialogue.DialogueCoroutine(this, currentDialogueIndex));
        OpenMenu();
    }
}
