using UnityEngine;
using UnityEngine.AI;

public class Crab : Enemy 
{
	[HideInInspector]
	public ProceduralLegController _legController;
	public ProceduralLegController legController
	{
		get
		{
			if(_legController == null) _legController = GetComponent<ProceduralLegController>();
			return _legController;
		}
	}
	
	public bool debugPathfinding;
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(navAgent.steeringTarget, 0.15f);

		// Draw path
		Gizmos.color = Color.yellow;

		for (var index = 0; index < navAgent.path.corners.Length - 1; index++)
		{
			if (debugPathfinding)
			{
				Gizmos.DrawCube(navAgent.path.corners[index + 1], new Vector3(0.5f, 2f, 0.5f));
			}

			Gizmos.DrawLine(navAgent.path.corners[index], navAgent.path.corners[index + 1]);
		}

		Gizmos.color = Color.red;

		Gizmos.DrawLine(_navigationDestination + Vector3.up * 50f, _navigationDestination - Vector3.up * 50f);
		Gizmos.DrawLine(_navigationDestination + Vector3.left * 50f, _navigationDestination - Vector3.left * 50f);
	}

	public override void Start()
	{
		base.Start();
		_legController = GetComponent<ProceduralLegController>();
	}
	
	public override void UpdateNavigation()
	{
		base.UpdateNavigation();
		
		_legController.animateLegs = true;
	}

	public override void UpdateGravityDead()
	{
		base.UpdateGravityDead();
		_legController.legParent.localPosition = Vector3.zero;

		_wasFriction ??= c.material.dynamicFriction > 0f;
		c.material = GameData.i.fallProneMat;

	}

	public override void UpdateGravity()
	{
		base.UpdateGravity();
		_legController.legParent.localPosition = Vector3.zero;

		_wasFriction ??= c.material.dynamicFriction > 0f;
		c.material = GameData.i.fallProneMat;
		c.sharedMaterial = GameData.i.fallProneMat;
	}

	public bool? wasFrictionState;
	public bool useOverrideFrictionMaterial;
	public bool? _wasFriction
	{
		get => wasFrictionState;
		set => wasFrictionState = value;
	}

	public override void UpdateMovement()
	{
		base.UpdateMovement();
		if (!hostile)
		{
			_wasFriction = true;
		}
		
		if (!forceFacePlayer &&! droppedAggro && entityTarget.entity != null && !entityTarget.entity.isPassive)
		{
			if ((attackState != null && attackState.casting) 
				|| ((attackState == null || attackState.casting == false) && onCooldown))
			{
				Vector3 relativePos0 = entityTarget.entity.t.position - headT.position;
				Quaternion rot = Quaternion.FromToRotation(Vector3.forward, relativePos0);
				FaceAngle(rot);
			}
		}
	}

	public Shell GetWornShell()
	{
		return attachedShell as Shell;
	}

	public override void DropAggro()
	{
		base.DropAggro();
		droppedAggro = true;
		
		Invoke(nameof(EndDroppedAggro), 3f);
	}

	public void EndDroppedAggro()
	{
		droppedAggro = false;
	}
	
	public bool droppedAggro;
	
	public override void UpdateFacing()
	{
		base.UpdateFacing();
		_legController.animateLegs = true;
	}
	
	public override bool ProcessHitEvent(HitEvent e)
	{
		if (e.attacker is Poseidon wiz && wiz.isInvincible) return false;
		return base.ProcessHitEvent(e);
	}
}
