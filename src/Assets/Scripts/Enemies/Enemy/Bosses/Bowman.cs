/*
 * A crab enemy that fires an arrow when animation event 0 fires. The arrow is aimed at the aggro
 * target's center with random error and launched faster while the volley state is active. An
 * optional flag doubles the fall distance that kills this enemy.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public class Bowman : Crab
{
    [BoxGroup("Bowman")]
    public ProjectileEntity arrow;

    [BoxGroup("Bowman")]
    public float arrowSpeed;

    [BoxGroup("Bowman")]
    public float arrowSpeedVolley;

    [BoxGroup("Bowman")]
    public Transform arrowSpawnPoint;

    /// <summary>
    /// Largest random offset, in world units, added on each axis of the aim vector.
    /// </summary>
    [BoxGroup("Bowman")]
    public float maxAimCorrection;

    [BoxGroup("Bowman")]
    public AIState volleyState;

    [BoxGroup("Bowman")]
    public float hopForce;

    [BoxGroup("Bowman")]
    public bool doubleFallDeathDistance;

    [BoxGroup("BleachedBowman")]
    public AnimationCurve distanceCurve;

    [BoxGroup("BleachedBowman")]
    public float angularVelocity;

    [BoxGroup("BleachedBowman")]
    public Explosion podExplosion;

    [BoxGroup("BleachedBowman")]
    public Transform podExplosionTF;

    public override float fallDeathDistance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (!this.doubleFallDeathDistance)
            {
                return base.fallDeathDistance;
            }
            return base.fallDeathDistance * 2f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
        if (index != 0)
        {
            return;
        }
        ProjectileEntity projectileEntity = Object.Instantiate(this.arrow, this.arrowSpawnPoint.position, Quaternion.identity);
        // Each axis gets an independent offset in [-max, max]. With maxAimCorrection 0.5 and a
        // target 10 units away, the aim moves by at most about 0.87 units overall, so the angular
        // error shrinks as range grows.
        Vector3 alignmentDirection = this.aggroTarget.GetCenter() - this.arrowSpawnPoint.position + new Vector3(Random.Range(-this.maxAimCorrection, this.maxAimCorrection), Random.Range(-this.maxAimCorrection, this.maxAimCorrection), Random.Range(-this.maxAimCorrection, this.maxAimCorrection));
        projectileEntity.transform.rotation = Quaternion.FromToRotation(Vector3.forward, alignmentDirection);
        // The arrow is turned to the aim direction first, so its forward axis serves as the launch
        // direction.
        projectileEntity.Launch(this, projectileEntity.transform.forward * (this._currentAIState == this.volleyState ? this.arrowSpeedVolley : this.arrowSpeed));
    }
}
