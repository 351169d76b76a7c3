/*
 * Runs a rolling boss crab that feeds its nav agent's speed and turn rate into animator floats
 * each update, and fades a leg layer in and out around its roll animation states. Collisions go
 * either to a bumper bounce, which sends the agent away from the bumper and restarts the roll
 * state, or to a wall bump above a speed limit, which raises an event and fires the hit-wall
 * trigger. Death starts the end and death cutscenes in order, and the death routine is empty.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class Roland : Crab
{
	/// <summary>
	/// UpdateEntity uses these same strings directly.
	/// </summary>
	public const string velocityZParam = "Running";

	public const string velocityXParam = "VelocityX";

	[BoxGroup("Locomotion")]
	[ReadOnly]
	public Vector3 velocity;

	[BoxGroup("Locomotion")]
	public float velocityZScale;

	[BoxGroup("Locomotion")]
	[ReadOnly]
	public float velocityZ;

	[BoxGroup("Locomotion")]
	public float velocityXScale;

	[BoxGroup("Locomotion")]
	[ReadOnly]
	public float velocityX;

	[BoxGroup("AI")]
	public AIState rollState;

	[BoxGroup("etc")]
	public CutsceneContent endCutscene;

	[BoxGroup("etc")]
	public CutsceneContent deathCutscene;

	/// <summary>
	/// Last frame's normalized velocity; angularDelta is measured against it, and a zero velocity
	/// leaves it zero.
	/// </summary>
	public Vector3 prevLookVector = Vector3.forward;

	/// <summary>
	/// Weight for layer rollLayer + 1, overwritten from transition progress while an AnyState
	/// transition runs.
	/// </summary>
	public float legLayerWeight = 1f;

	// The animator layer the roll plays on; the leg layer is the one after it
	[BoxGroup("AI")]
	public int rollLayer;

	[ReadOnly]
	public float angularDelta;

	/// <summary>
	/// Set on the first eligible bump after a successful bounce, after which every bounce is
	/// refused; only Awake resets it.
	/// </summary>
	public bool _bumped;

	[BoxGroup("Ball")]
	public RolandBall ball;
	public RolandBall comp { get { return ball; } }
	[BoxGroup("Ball")]
	public RolandVFX vfx;
	[BoxGroup("Ball")]
	public RolandSounds sounds;
	[BoxGroup("Ball")]
	public GameObject headDMGCollider;
	[BoxGroup("Ball")]
	public Behaviour damage, movementPattern;
	[BoxGroup("Ball")]
	public EditorSplineNodes editorSplineNodes;

	public override bool currentlySpearable
	{
		get
		{
			return false;
		}
	}

	public override void Awake()
	{
		base.Awake();
		_bumped = false;
	}

	/// <summary>
	/// The signed angle uses the down axis, so its sign is the reverse of an up-axis angle;
	/// velocityX is that angle times velocityXScale.
	/// </summary>
	public override void UpdateEntity()
	{
		angularDelta = Vector3.SignedAngle(prevLookVector, agent.velocity, Vector3.down);
		velocity = agent.velocity;
		velocityZ = velocity.magnitude * velocityZScale;
		velocityX = angularDelta * velocityXScale;
		animator.SetFloat("Running", velocityZ);
		animator.SetFloat("VelocityX", velocityX);
		prevLookVector = velocity.normalized;
		// The leg layer is weighted only while the roll AI state is active and the next animator
		// state is a roll state; every other path ends at zero weight below.
		if (activeAIState == rollState)
		{
			int index = rollLayer;
            AnimatorStateInfo nextAnimatorStateInfo = animator.GetNextAnimatorStateInfo(index);
            if (nextAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL || nextAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL_LOOP || nextAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL_END)
            {
                var currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(index);
                if (currentAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL || currentAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL_LOOP || currentAnimatorStateInfo.fullPathHash == AnimParam.ROLAND_ROLL_END)
                { 
                    // When both the current and the next state are roll states, the leg layer
                    // keeps its weight only while the current state is behind the next in
                    // normalized time.
                    if (currentAnimatorStateInfo.normalizedTime < nextAnimatorStateInfo.normalizedTime)
                    {
                        animator.SetLayerWeight(index + 1, legLayerWeight);
                        return;
                    }
                    animator.SetLayerWeight(index + 1, 0f);

                }
                else
                {    
                    var interAnimatorStateInfo = animator.GetAnimatorTransitionInfo(index);
                    if(animator.IsInTransition(index) && interAnimatorStateInfo.nameHash == AnimParam.AnyStatePrevTrig)
                        legLayerWeight = interAnimatorStateInfo.normalizedTime; 
                    
                    animator.SetLayerWeight(index + 1, legLayerWeight);
                }
                return;
            }
        }
		animator.SetLayerWeight(rollLayer + 1, 0f);
	}

    public event BumpedWallDel OnBumpedWall;

	public delegate void BumpedWallDel(Vector3 normal);
	
	public void TriggerBumpedWall(Vector3 normal)
	{
		OnBumpedWall?.Invoke(normal);
		animator.ResetTrigger(AnimParam.HitWallTrig);
		animator.SetTrigger(AnimParam.HitWallTrig);
	}

    public event BumpedBumperDel OnBumpedBumper;

	public delegate void BumpedBumperDel(Bumper bumper);
	
	public void TriggerBumpedBumper(Bumper bumper)
	{
		OnBumpedBumper?.Invoke(bumper);
	}
	
	public override void OnCollisionEnter(Collision coll)
	{
		if (coll.gameObject.GetComponent<Bumper>())
        {
            TryGetBouncedByBumper(coll.gameObject.GetComponent<Bumper>());
        } 
        else if (coll.relativeVelocity.magnitude > 6 && Vector3.Dot(agent.velocity.normalized, coll.contacts[0].normal) <= 0f)
        {
            TriggerBumpedWall(coll.contacts[0].normal);
        }
	}

	public bool bumpTriggerSuccess { get; set; }

	/// <summary>
	/// Eligible while the roll state is active or has played. The first eligible call keeps the
	/// agent's speed but points it away from the bumper (speed 8 stays 8), clears the current state
	/// so the roll re-enters, and returns true; the next eligible call sets _bumped instead.
	/// </summary>
	public override bool TryGetBouncedByBumper(Bumper bumper)
	{
		if ((activeAIState == rollState || rollState.playedState) && !_bumped)
		{
			if (!bumpTriggerSuccess)
			{
				agent.velocity = (transform.position - bumper.transform.position).normalized * agent.velocity.magnitude;
				agent.speed = agent.velocity.magnitude;
				// Uses the velocity field from the last UpdateEntity, not the new agent velocity.
				prevLookVector = velocity.normalized;
				_currentAIState = null;
				TriggerBumpedBumper(bumper);
				TransitionStates(null, rollState);
				bumpTriggerSuccess = true;
				return true;
			}
			_bumped = true;
		}
		return false;
	}

	public override void Die(HitEvent killEvent)
	{
		// Cutscenes start only if a death cutscene is set; PlayCutscenes skips null entries and
		// waits for each one in turn.
		if (deathCutscene)
		{
			StartCoroutine(PlayCutscenes(endCutscene, deathCutscene));
		}
		base.Die(killEvent);
	}

	public IEnumerator PlayCutscenes(params CutsceneContent[] cutscenes)
	{
		foreach (CutsceneContent c in cutscenes)
			if (c)
				yield return c.Play();
	}

	/// <summary>
	/// Empty, so the base death routine does not run for this boss.
	/// </summary>
	public override IEnumerator DieRoutine(HitEvent killEvent)
	{
		yield break;
	}
}
