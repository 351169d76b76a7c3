/*
 * Shopkeeper NPC holding a menu prefab; its menu, interaction and shop-opening members are empty,
 * and Interact does not call the base.
 */
using System.Collections;
using System.Collections.Generic;
using static Settings;
using UnityEngine;

public class NPC_ShelfishDesiresGreeter : NPC_Shopkeeper
{
    public MenuWindow menuPrefab;

    public void OpenMenu()
    {
    }

    public override void Interact()
    {
    }

    public IEnumerator OpenShopRoutine()
    {
        yield break;
    }
}
