/*
 * A shopkeeper whose "Bartender_Shop" dialogue index plays that dialogue to its end and then opens
 * the bartender menu, with this NPC as the menu's npc. Any other index talks through the base
 * Interact.
 */
using System.Collections;
using System.Collections.Generic;
using Menu;
using NaughtyAttributes;
using UnityEngine;

public class NPC_BottomFeedersBartender : NPC_Shopkeeper
{
    public MenuWindow menuPrefab;

    public string musicIndex;

    public void OpenMenu()
    {
        // Once active is false, no menu opens.
        if(active == false) return;
        var window = Instantiate(menuPrefab);
        var menu = window.GetComponentInChildren<Menu_BottomFeedersBartender>();
        menu.npc = this;
        window.OpenWindow();
    }

    public override void Interact()
    {
        switch (currentDialogueIndex)
        {
            case "Bartender_Shop":
                StartCoroutine(OpenShopRoutine());
                break;
            default:
                base.Interact();
                break;
        }
    }

    public IEnumerator OpenShopRoutine()
    {
        yield return StartCoroutine(Dialogue.DialogueCoroutine(this, currentDialogueIndex));
        OpenMenu();
    }
}
