/*
 * Picking this item up unlocks fishing on the game manager and then destroys the pickup object.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FishingLine : Item
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ObtainItem()
    {
        base.ObtainItem();
        GameManager.instance.fishingUnlocked = true;
        Destroy(gameObject);
    }
}
