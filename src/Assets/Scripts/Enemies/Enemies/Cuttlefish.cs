/*
 * A crab that launches missile projectiles at its aggro target from a left or right spawn point.
 * It also drops timed ink-cloud blocker objects on the terrain below a spawn point. OnEnable makes
 * sure the blocker object carries a Cloner set to raycast along the offset from the body to the
 * blocker spawn point.
 */
using NaughtyAttributes;
using UnityEngine;

public class Cuttlefish : Crab
{
    [BoxGroup("Cuttlefish")]
    public ProjectileEntity missile;
    [BoxGroup("Cuttlefish")]
    public float missileSpeed = 50;
    [BoxGroup("Cuttlefish")]
    public float missileMaxForce = 2000;
    [BoxGroup("Cuttlefish")]
    public Transform missileSpawnPointL;
    [BoxGroup("Cuttlefish")]
    public Transform missileSpawnPointR;

    public Transform focusBlockSpawnPoint;
    public GameObject focusBlocker;
    public float focusBlockerLifeTime = 1f;
    
    public override void OnEnable()
    {
        base.OnEnable();

        // The Cloner goes onto the object referenced by focusBlocker, so later Instantiate calls
        // copy it; its direction comes from the pose at the first enable only.
        if (!focusBlocker.TryGetComponent(out Cloner _))
        {
            Cloner cloner = focusBlocker.AddComponent<Cloner>();
            cloner.direction = focusBlockSpawnPoint.position - transform.position;
            cloner.raycast = true;
            cloner.onlyRetextureFloors = true;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();
    }

    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
    }

    public void SpawnMissile(bool left)
    {
        if (!aggroTarget) return;
        
        Transform missileSpawn = left ? missileSpawnPointL : missileSpawnPointR;
        // Velocity points straight at the target's current position, scaled to missileSpeed.
        Instantiate(missile, missileSpawn.position, Quaternion.identity).Launch(this,
            ((aggroTarget.transform.position - missileSpawn.position).normalized * missileSpeed), aggroTarget);
    }

    public void SpawnInkCloud()
    {
        // Casts along the spawn point's own down axis for up to 100 units.
        Ray newRay = new Ray(focusBlockSpawnPoint.position, -focusBlockSpawnPoint.up);

        if (Physics.Raycast(newRay, out RaycastHit hit, 100, GameManager.GetTerrainDetectionLayermask()))
        {
            GameObject focus = Instantiate(focusBlocker, hit.point, Quaternion.identity);
            // The blocker removes itself after focusBlockerLifeTime seconds.
            Destroy(focus, focusBlockerLifeTime);
            focus.transform.Rotate(focus.transform.forward, -47f);
        }
    }
}
