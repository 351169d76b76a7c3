/*
 * A bowman enemy that starts either manning a ballista or in its default AI state, and that keeps
 * re-aiming its prediction arrow at the target while in the BowmanShootArrow_B state. Start picks
 * the state once, after base setup. UpdateEntity does its aiming first and then hands the frame to
 * the base update.
 */
using UnityEngine;
using NaughtyAttributes;


public class BleachedBowman : Bowman {
    [BoxGroup("BleachedBowman")] public bool startAtBallista;
    [BoxGroup("BleachedBowman")] public Animator ballistaAnim;
    [BoxGroup("BleachedBowman")] public AIState ballistaState;
    [BoxGroup("BleachedBowman")] public AIState idleState;
    [BoxGroup("BleachedBowman")] public AIState defaultState;

    [BoxGroup("ClawShoot")] public float clawAimCorrection = 1f;
    [BoxGroup("ClawShoot")] public float clawPredictAmount;
    [BoxGroup("ClawShoot")] public float clawmaxPredictDistance = 15f;
    [BoxGroup("ClawShoot")] public float clawMinDistance = 5f;
    [BoxGroup("ClawShoot")] public float clawMaxDistance = 15f;
    [BoxGroup("ClawShoot")] public float clawVerticalVelocity;
    [BoxGroup("ClawShoot")] public Vector3 clawVelocityRandomization;
    [BoxGroup("ClawShoot")] public int daggersAmount;
    [BoxGroup("ClawShoot")] public float minCloseDistance = 5f, maxCloseDistance = 15f;

    [BoxGroup("Ballista")] public Transform ballistaSpawnPoint;
    [BoxGroup("Ballista")] public float ballistaAimCorrection = 1f;
    [BoxGroup("Ballista")] public float ballistaPredictAmount;
    [BoxGroup("Ballista")] public float maxPredictDistance = 15f;
    [BoxGroup("Ballista")] public float ballistaMinDistance = 5f;
    [BoxGroup("Ballista")] public float ballistaMaxDistance = 15f;
    [BoxGroup("Ballista")] public float ballistaLeaveRadius = 30f;
    [BoxGroup("Ballista")] public float ballistaVerticalVelocity;
    [BoxGroup("Ballista")] public Vector3 ballistaVelocityRandomization;
    
    public override void Start(){
        base.Start();

        // The switch is made from whatever state base.Start left current, so base.Start has to run
        // first.
        if(startAtBallista){
            TransitionStates(_currentAIState, ballistaState);
            // A bowman that starts at the ballista gets no daggers.
            daggersAmount = 0;
        } else {
            TransitionStates(_currentAIState, defaultState);
        }
    }

    public override void UpdateEntity(){
        if(_currentAIState is BowmanShootArrow_B boB){
            float d = UnityEngine.Vector3.Distance(aggroTarget.GetCenter(), boB.predictionArrow.projectile.startingPosition);
            // Both bounds are inclusive. With the defaults 5 and 15, a target 5 or 15 units from
            // the arrow's start is aimed at, while one 4 units away is not re-aimed this frame.
            bool shouldAim = (d >= minCloseDistance && d <= maxCloseDistance);

            if(shouldAim){
                // The aim is jittered inside a sphere of radius 1 minus aimCorrection. An
                // aimCorrection of 1 aims straight at the target's center, and 0.75 lets the aim
                // stray up to 0.25 units.
                boB.predictionArrow.projectile.transform.LookAt(aggroTarget.GetCenter() + (UnityEngine.Random.insideUnitSphere * (1f - boB.aimCorrection)));
            }
        }

        base.UpdateEntity();
    }
    
    public override void AnimationTrigger(int index) {
        base.AnimationTrigger(index);
    }
}
