/*
 * Runs a crab that spits pooled pill projectiles on animation event 69. One material picked at
 * random in Start tints the mouth pill, an explosion effect and every pill's flash and death
 * effect.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class Seahorse : Crab
{
	[BoxGroup("Seahorse")]
	public PillProjectileEntity pill;
	[BoxGroup("Seahorse")]
	public Vector2 pillSpeed;
	[BoxGroup("Seahorse")]
	public Vector2 pillShootDistance;
	[BoxGroup("Seahorse")]
	public Transform arrowSpawnPoint;
	[BoxGroup("Seahorse")]
	public float maxAimCorrection;
	[BoxGroup("Seahorse")]
	public float hopForce;
	
	public MeshRenderer mouthPillMR;
	
	public Material[] mouthPillMats;

	public GameObject fxExplosionBare;

	public int randomColor;
	
	public override void Start()
	{
		base.Start();
		// Requires a non-empty material array, or the indexing below throws.
		randomColor = UnityEngine.Random.Range(0, mouthPillMats.Length);
		fxExplosionBare.transform.rotation = UnityEngine.Random.rotation;
		fxExplosionBare.GetComponent<Renderer>().material = mouthPillMats[randomColor];
		mouthPillMR.material = mouthPillMats[randomColor];
	}

	public override void AnimationTrigger(int index)
	{
		base.AnimationTrigger(index);
		if (index != 69)
		{
			return;
		}
		var shootParams = pill.shootParams;
		shootParams.Transform = arrowSpawnPoint;
		PillProjectileEntity pillProjectileEntity = LeanPool.Spawn(pill, arrowSpawnPoint.position, arrowSpawnPoint.rotation).GetComponent<PillProjectileEntity>();
		pillProjectileEntity.Init(arrowSpawnPoint.forward, pillSpeed, pillShootDistance, arrowSpawnPoint.gameObject);
		pillProjectileEntity.Shoot(shootParams);
		// Pills get a random scale of 0.7 to 1.1 and a base damage of 2.
		pillProjectileEntity.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.7f, 1.1f);
		pillProjectileEntity.damage = 2;
		pillProjectileEntity.materialFlashMat = mouthPillMats[randomColor];
		pillProjectileEntity.deathVFX.GetComponent<Renderer>().material = mouthPillMats[randomColor];
		pillProjectileEntity.onEnemy = true;
		// Config scales speed and damage; for example, a 1.5 damage multiplier turns 2 into 3
		// after rounding.
		if (myConfig)
		{
			pillProjectileEntity.speed *= myConfig.moveSpeedModifier;
			pillProjectileEntity.damage = Mathf.RoundToInt(pillProjectileEntity.damage * myConfig.damageOutMultiplier);
		}
	}
}
