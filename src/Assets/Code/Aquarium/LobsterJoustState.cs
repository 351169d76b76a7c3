/*
 * A melee attack that always chases but holds off its attack after the enemy runs past its target.
 * Each pass restarts a timer, and until chaseDelay has elapsed the attack stays inactive and aim
 * turns at decreasedAimSpeed.
 */
using UnityEngine;

public class LobsterJoustState : MeleeAttackState
{
    public float chaseDelay;

    public override bool attackActive { get
        {
            float t = Time.time - lastRanPastPlayer;
            return t >= chaseDelay;
            }
    }

    public float decreasedAimSpeed;
    public float lastRanPastPlayer = -100;

    public override void EnterState()
    {
        base.EnterState();
        lastRanPastPlayer = Time.time;
    }
    public override float currentAimSpeed { get
        {
            float t = Time.time - lastRanPastPlayer;
            if (t >= chaseDelay)
            {
                return base.currentAimSpeed;
            }
            else
            {
                return decreasedAimSpeed;
            }
        }
    }
    public override bool chaseActive => true;
    public override bool readyToSetBool => attackActive;

    public void Update()
    {
        if (enemy.target == null)
            return;

        // if we're moving past the player / target, then refresh our timer (which requires the aim timer value to pass before attacking)
        Vector3 moved = enemy.transform.position - enemy.previousPosition;
        // A pass is detected when this frame's movement points away from the target's current
        // offset but pointed toward or across it from the previous position, meaning the target
        // was crossed.
        if (Vector3.Dot(moved, enemy.target.transform.position - enemy.transform.position) < 0 && Vector3.Dot(moved, enemy.target.transform.position - enemy.previousPosition) >= 0)
            lastRanPastPlayer = Time.time;
    }
}
