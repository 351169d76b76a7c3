using System.Collections;
using System.Collections.Generic;
using Menu;
using NaughtyAttributes;
using UnityEngine;

public class NPC_Blacksmith : NPC_Shopkeeper
{
    public MenuWindow menuPrefab;

    public Menu_Blacksmith OpenMenu()
    {
        var window = Instantiate(menuPrefab);
        var menu = window.GetComponentInChildren<Menu_Blacksmith>();
        menu.npc = this;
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
