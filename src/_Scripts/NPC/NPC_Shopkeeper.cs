/*
 * Marks an NPC as a shopkeeper and routes the inspector field bubbleImageOverride into
 * chatBubbleImageOverride.
 */
using NaughtyAttributes;
using UnityEngine;


public class NPC_Shopkeeper : NPC
{
    [BoxGroup("Shopkeeper")] public int bubbleImageOverride;

    public override bool isShopkeep
    {
        get { return true; }
    }

    public override int chatBubbleImageOverride
    {
        get { return bubbleImageOverride; }
    }
}
