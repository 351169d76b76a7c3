/*
 * On state entry, teleports the enemy to a point that BarbShooter.ValidLiquidFromToPlayer derives
 * from the player and the player's flat forward times positionRelativeToPlayer.z. During a Topoda
 * spar, it also hides the spar's Topoda.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


public class WarpOnEntry : AIStateHelper
{
    public Vector3 positionRelativeToPlayer;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEntered()
    {
        Vector3 forward = Player.instance.transform.forward.WithY(0f).normalized;
        enemy.Teleport(BarbShooter.ValidLiquidFromToPlayer(Player.instance, forward * positionRelativeToPlayer.z));

        if (enemy is Sparring && ((Sparring)enemy).currentSpar is TopodaSpar)
        {
            TopodaSpar topodaSpar = (TopodaSpar)((Sparring)enemy).currentSpar;
            topodaSpar.topoda.gameObject.SetActive(false);
        }

    }
}
