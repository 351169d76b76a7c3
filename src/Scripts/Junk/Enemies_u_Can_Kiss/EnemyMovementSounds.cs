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

    public bool enemyIsMoving
    {
        get
        {
            return enemy.numCreatureBumpsObstacle == 0 && enemy.onMovemementLayer && ((enemy.controlled && enemy.inputVector != Vector3.zero) || (!enemy.controlled && enemy.currentState == Enemy.EnemyState.Moving)) && enemy.body.reactingRotation.magnitude < 1;
        }
    }

    public override void UpdateMoving()
    {
        bool newMove = enemyIsMoving;
        if (newMove && (!enemy.body.swimming || canHaveMovementSoundEffectsWhileSwimming))
        {
            startMoveDelayCounter += Time.deltaTime;
            if (startMoveDelayCounter >= startMoveDelay)
            {
                if (!state)
                {
                    if (enemy.controlled && enemy.inputVector.magnitude > moveParamThreshold)
                    {
                        Sound.PlayOneShot(startMoveSound, audioSource);
                    }
                }
                state = true;
            }
        }
        if (!newMove && state)
        {
            startMoveDelayCounter -= Time.deltaTime * startMoveCooldownMultiplier;
            if (startMoveDelayCounter < 0)
            {
                if ((enemy.controlled && enemy.inputVector.magnitude > moveParamThreshold) || (!enemy.controlled && enemy.body.speed > moveParamThreshold))
                {
                    Sound.PlayOneShot(stopMoveSound, audioSource);
                }
                state = false;
            }
        }
        else if (!newMove)
        {
            startMoveDelayCounter = Mathf.Clamp(startMoveDelayCounter - Time.deltaTime * startMoveCooldownMultiplier, 0, startMoveDelay);
        }
        else if (newMove)
        {
            startMoveDelayCounter = 0;
        }
    }
}
