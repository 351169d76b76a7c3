/*
 * An enemy NPC that also fires the animator's "combat" trigger each time its aggro is enabled.
 */
using NaughtyAttributes;
using UnityEngine;

public class NPC_LobsterKnight : NPCEnemy
{
    public void PlayAnger()
    {
        animator.SetTrigger("combat");
    }
    public override void EnableAggro()
    {
        base.EnableAggro();
        PlayAnger();
    }
}
