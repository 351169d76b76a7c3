/*
 * Plays start and stop sounds for a walking enemy as UpdateMoving is called each tick. A counter
 * rises while the enemy moves and falls at startMoveCooldownMultiplier times that rate while it
 * stands still. The state turns Moving when the counter reaches startMoveDelay and Stopped when it
 * drops below zero.
 */
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class EnemyMovementSounds : MovingObjectSounds
{
    public Enemy _e;
    public Enemy enemy
    {
        get
        {
            if (_e == null)
            {
                _e = GetComponent<Enemy>();
            }
            return _e;
        }
    }

    public float startMoveDelay, startMoveCooldownMultiplier = 1f, moveParamThreshold;
    public bool canHaveMovementSoundEffectsWhileSwimming;
    public float startMoveDelayCounter;

    /// <summary>
    /// Moving means grounded, unblocked, nonzero input and turning slower than 1 radian per second.
    /// </summary>
    public bool enemyIsMoving
    {
        get
        {
            return !enemy.obstacleInFace && enemy.onGround && enemy.input != Vector3.zero && enemy.body.angularVelocity.magnitude < 1;
        }
    }

    public override void UpdateMoving()
    {
        bool newMove = enemyIsMoving;
        if (newMove && (!enemy.submegred || canHaveMovementSoundEffectsWhileSwimming))
        {
            startMoveDelayCounter += Time.deltaTime;
            // Example: with startMoveDelay 0.5 at 60 fps, the state turns Moving after 30 frames;
            // the start sound plays only on that change and only if input exceeds
            // moveParamThreshold.
            if (startMoveDelayCounter >= startMoveDelay)
            {
                if (state != STATE.Moving)
                {
                    if (enemy.input.magnitude > moveParamThreshold)
                    {
                        AudioManager.PlayOneShot(startSound, sourceSpot.gameObject);
                    }
                }
                state = STATE.Moving;
            }
        }
        if (!newMove && state == STATE.Moving)
        {
            startMoveDelayCounter -= Time.deltaTime * startMoveCooldownMultiplier;
            if (startMoveDelayCounter < 0)
            {
                if (enemy.body.velocity.magnitude > moveParamThreshold)
                {
                    AudioManager.PlayOneShot(endSound, sourceSpot.gameObject);
                }
                state = STATE.Stopped;
            }
        }
        else if (!newMove)
        {
            startMoveDelayCounter = Mathf.Clamp(startMoveDelayCounter - Time.deltaTime * startMoveCooldownMultiplier, 0, startMoveDelay);
        }
        else if (newMove && enemy.submegred && !canHaveMovementSoundEffectsWhileSwimming)
        {
            // Moving underwater without swimming sounds restarts the delay from zero.
            startMoveDelayCounter = 0;
        }
    }
}
