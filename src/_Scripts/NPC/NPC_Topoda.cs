/*
 * Shopkeeper NPC holding a shop menu prefab and a mantis punch item; every method has an empty
 * body or ends its coroutine on the first step, and Interact does not call the base.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static Settings;
using UnityEngine;
using UnityEngine.Serialization;

public class NPC_Topoda : NPC_Shopkeeper
{
    public MenuWindow shopMenuPrefab;
    public Item mantisPunchPrefab;

    public void OpenMenu()
    {
    }

    public override void Interact()
    {
    }

    public IEnumerator OpenTechniqueShopRoutine()
    {
        yield break;
    }

    public void GiveMantisPunch()
    {
    }

    public void UnlockShop()
    {
    }

    public IEnumerator GiveMantisPunchRoutine()
    {
        yield break;
    }
}
