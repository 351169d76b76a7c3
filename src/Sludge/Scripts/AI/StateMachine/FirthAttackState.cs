/*
 * Melee attack state that, when teleportAwayFromPlayer is set, teleports Firth relative to a flee
 * point before the base enter logic runs.
 */
using NaughtyAttributes;
using UnityEngine;

public class FirthMeleeAttackState : MeleeAttackState
{
    [BoxGroup("Firth")]
    public Firth firth;

    [BoxGroup("Firth")]
    public bool teleportAwayFromPlayer;
    [BoxGroup("Firth")]
    public float firthTeleportDistance;

    public override void EnterState()
    {
        if (teleportAwayFromPlayer)
        {
            // The flee point lies half the target-to-self offset beyond Firth; e.g. Firth at
            // (10,0,0) and target at (0,0,0) give (15,0,0).
            Vector3 fleeTarget = character.transform.position +
                                 (character.transform.position - enemy.aggroTarget.character.transform.position) *
                                 0.5f ;

            firth.characterController.TeleportBasedOnTargetting(fleeTarget, firthTeleportDistance, 2);
        }
        base.EnterState();
    }
}
