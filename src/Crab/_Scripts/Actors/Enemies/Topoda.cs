/*
 * A boss crab that raises a sandstorm and flutter state when aggroed, unless it is on a wall, and
 * stops them when aggro drops or NoLongerSpears fires. Start builds patrol nodes from points
 * spaced around nodesCenter and ordered by a travelling-salesman pass. On death it plays a
 * cutscene first and runs the base death only when that cutscene ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;
using FMODUnity;
using DG.Tweening;

public class Topoda : Crab
{
	public const string runningParam = "Running";
	public const string flutterParam = "Flutter";
	public float runParameter;
	public float runnin;
	public CutsceneContent endCutscene;

	public float flutterTime;
	public float flutterSpeed;

	public enum TailState { None, Left, Right }
	public bool alwaysKickSand;
	public TopodaKickSandState kickSand;

	// The side of the tail the player stands behind, None while they are not behind Topoda within its radius
	public TailState TestNeedSand()
	{
		Vector3 toPlayer = Player.instance.transform.position - transform.position;
		// Example: with radius 5, a player 3 units behind gives a negative forward dot, so the
		// right-vector dot picks the side, and a negative value means Left.
		if (toPlayer.magnitude > radius || Vector3.Dot(transform.forward, toPlayer) >= 0f)
			return TailState.None;
		return Vector3.Dot(transform.right, toPlayer) < 0f ? TailState.Left : TailState.Right;
	}

	public List<Transform> patrolNodes;

	public StaticHitbox landingHitbox;

	public bool sandstormActive;
	public ParticleSystem sandstormParticles;
	public DynamicBone dynamicBone;

	public Transform nodesCenter;
	public int numberOfPoints;
	public float radius;

	/// <summary>
	/// Topoda can be speared only while aggroed, grounded, alive, not invulnerable and in the
	/// TopodaChill AI state.
	/// </summary>
	public override bool currentlySpearable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return canBeSpeared && aggro && activeAIState.name == "TopodaChill" && onGround && !invulnerable && !dead; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDestroy()
	{
		try
		{
			NoLongerSpears -= DropAggro;
		}
		catch
		{
			// Do nothing;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Start()
	{
		base.Start();
		NoLongerSpears += DropAggro;

		if (patrolNodes.Count == 0)
		{
			// Nodes are generated only when the inspector list is empty, so hand-placed nodes are
			// kept.
			GenerateTransforms();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GenerateTransforms()
	{
		for(int i = 0; i < patrolNodes.Count; i++)
		{
			Destroy(patrolNodes[i].gameObject);
		}

		patrolNodes.Clear();
		List<Vector3> points = GeneratePoints();


		points = Vector3Utils.TSPSimulatedAnnealingAsymmetric(points);
		
		// Exactly three nodes are made. Integer Random.Range excludes its upper bound, so the
		// index runs from 0 to Count-2, and the same point can be picked more than once.
		while (patrolNodes.Count < 3)
		{
			int index = UnityEngine.Random.Range(0, points.Count - 1);
			
			Transform trans = (new GameObject()).transform;
			patrolNodes.Add(trans);
			trans.SetParent(nodesCenter);
			trans.position = points[index];
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEntity()
	{
		// Being aggroed or spearable makes Topoda tough and not interruptible; both flags are set
		// before the base update runs.
		tough = currentlySpearable || aggro;
		Interruptible = !(currentlySpearable || aggro);
		base.UpdateEntity();
		animator.SetFloat(runningParam, runParameter);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ActivateSandstorm()
	{
		sandstormActive = true;
		sandstormParticles.Play();
		// WaitForAnimation is started but nothing waits on it, so the state switches to
		// MegaFlutter right away.
		StartCoroutine(this.WaitForAnimation());

		SetState("MegaFlutter");
	}

	// Waits until the animation playing now has run to its end
	public IEnumerator WaitForAnimation()
	{
		// Skipping one frame lets the animator report the state it has moved into before its
		// length is read.
		yield return null;
		yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
	}

	// When Topoda loses track of the player
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DropAggro()
	{
		// calling this method twice, once by detach, once by state
		if (!aggro) 
		{
			// Returning here keeps StopSandstorm and the base DropAggro from running again once
			// aggro is already gone.
			return;
		}

		StopSandstorm();
		base.DropAggro();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StopSandstorm()
	{
		sandstormActive = false;
		sandstormParticles.Stop();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void TriggerAggro()
	{
		PlayAggroBanter();

		// don't trigger aggro when on a wall (or, don't flutter / zoom, at least)
		if (!activeAIState.name.Equals("TopodaChillOnWall"))
		{
			ActivateSandstorm();
		}

		base.TriggerAggro();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayAggroBanter()
	{
		RuntimeManager.PlayOneShot(FMODEvents.instance.topodaAggroBanter, transform.position);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Die(HitEvent killEvent)
	{
		RuntimeManager.PlayOneShot(FMODEvents.instance.topodaFinalStand, transform.position);

		// The landing hitbox is added to the objects hidden on death, and endless invincibility
		// keeps the body from taking hits during the cutscene.
		hideOnDeath = hideOnDeath.Append(landingHitbox.gameObject).ToArray();
		MakeInvincible(float.MaxValue); // Prevent headbonking
		CutsceneContent player = Instantiate(endCutscene, transform);
		player.OnCutsceneFinish += delegate
		{
			// The base death runs only after the end cutscene reports that it has finished.
			base.Die(killEvent);
		};
	}

	// modified cache code from PatrolNodes::GenerateNodes
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<Vector3> GeneratePoints()
	{
		List<Vector3> cached = new List<Vector3>();
		// One index from 0 to 8 becomes the dropped point; if numberOfPoints is 9 or fewer than
		// the chosen index, no point is dropped.
		int maxRand = UnityEngine.Random.Range(0, 9);
		for(int i = 0; i < numberOfPoints; i++)
		{
			// Random offset
			Vector3 offset = UnityEngine.Random.insideUnitCircle;

			// Rotation based on Index
			Vector3 cPos = UnityEngine.Quaternion.Euler(0f, 360f * (i / (float)numberOfPoints), 0f) * new Vector3(1f, 0f, 0f);

			//Random Distance from Center Point 
			cPos *= radius;

			//Factor in Random offset
			cPos += offset + nodesCenter.position;
			
			// CheckDist ends up as the smallest distance from the candidate to the centre or to
			// any earlier point.
			float CheckDist = Vector3.Distance(nodesCenter.position, cPos);
			if (cached.Count > 0)
			{
				foreach (var node in cached)
				{
					CheckDist = Mathf.Min(CheckDist, Vector3.Distance(node, cPos));
				}
			}

			// Insert a node that is close, at a random spot
			if (i == maxRand)
			{
				// Example: with 4 points at radius 5, point 1 starts near (0, 0, -5) from the
				// centre. If it is the chosen index, it moves to the centre plus gravity's
				// direction times CheckDist.
				cPos = nodesCenter.position + (Physics.gravity.normalized * CheckDist);
			}
			else
			{
				var distance = Vector3.Distance(nodesCenter.position, cPos);
				cPos = nodesCenter.position + (cPos - nodesCenter.position).normalized * distance;
			}

			cached.Add(cPos);
		}

		return cached;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDrawGizmosSelected()
	{
		// A fresh random sample is drawn on every call, so the lines show one possible layout, not
		// the actual patrol nodes.
		List<Vector3> sample = this.GeneratePoints();

		for (int i = 0; i < sample.Count; i++)
		{
			if (i > 0)
				Gizmos.DrawLine(sample[i], sample[i-1]);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override IEnumerator DieRoutine(HitEvent killEvent)
	{
		yield break;
	}
}
