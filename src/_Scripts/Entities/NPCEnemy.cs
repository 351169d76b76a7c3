/*
 * NPC subtype exposing an overridable, empty EnableAggro through an editor context-menu entry.
 */
using UnityEngine;

public class NPCEnemy : NPC
{
    [ContextMenu("Enable Aggro")]
    public virtual void EnableAggro()
    {
    }
}
