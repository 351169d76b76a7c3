/*
 * A trigger zone that breaks a wall the first time it is entered. It hides the intact wall, shows
 * the broken one, detaches the pieces holder (destroyed after 5 seconds), pushes the pieces with
 * explosion force and spawns a pooled effect. When lobster is set, the force comes from the
 * lobster's position, the pieces' render properties are force-spawned and a different sound plays.
 */
using UnityEngine;
using NaughtyAttributes;

public class BreakableWall : TriggerZone
{
    public GameObject intactWall;
    public GameObject brokenWall;
    public GameObject brokenPiecesHolder;
    public Rigidbody[] brokenPieces;
    public Vector3 breakForce;
    public float screenShake;
    public Transform breakPoint;
    public GameObject fx;

    public bool hasBroken;
    public Enemy lobster;


    public override void EnterZone()
    {
        // hasBroken is set inside Break, and only when both the intact and broken walls are
        // assigned.
        if (hasBroken) return;

        Break();
        
        if (lobster == null)
        {
            var playerPosition = Player.instance.transform.position;
            AudioManager.PlayOneShot(FMODEvents.instance.objBreakGlassFlash, playerPosition);
        }
        else
        {
            AudioManager.PlayOneShot(FMODEvents.instance.amthxRockWallDestroy, transform.position);
        }
    }
    
    public void Break()
    {
        intactWall.SetActive(false);

        if (intactWall != null && brokenWall != null)
        {
            brokenWall.SetActive(true);
            brokenPiecesHolder.transform.SetParent(null);
            brokenPiecesHolder.SetActive(true);
            Destroy(brokenPiecesHolder, 5f);

            
            var breakPosition = breakPoint.position;
            
            if (lobster == null)
            {
                if (brokenPieces.Length >= 0)
                {
                    for (int i = 0; i < brokenPieces.Length; i++)
                    {
                        // Only breakForce's magnitude is used, with breakPoint as the centre and a
                        // radius of 8; for example, (3, 4, 0) gives a force of 5.
                        brokenPieces[i].AddExplosionForce(breakForce.magnitude, breakPosition, 8f);
                    }
                }
            }
            else
            {
                var wreckTransform = lobster.transform;
                // The chained assignment moves the lobster itself to z = 2.5 and uses that
                // position as the explosion centre.
                var wreckerPosition = wreckTransform.position = new Vector3(wreckTransform.position.x, wreckTransform.position.y,2.5f);
                if (brokenPieces.Length >= 0)
                {


                    for (int i = 0; i < brokenPieces.Length; i++)
                    {
                        brokenPieces[i].AddExplosionForce(breakForce.magnitude, wreckerPosition, 8f);
                        var prop = brokenPieces[i].GetComponent<DynamicRenderProperties>();
                        // Each piece needs a DynamicRenderProperties component on this path.
                        prop.ForceSpawn();
                    }
                }
            }
            
            hasBroken = true;
            if (fx != null)
            {
                // The pooled effect must carry an IDespawnable component so it can start its own
                // despawn timer.
                var pl = PoolManager.instance.InstantiateFromPool(fx, breakPosition, Quaternion.identity);
                pl.SetActive(true);
                var dwn = pl.GetComponent<IDespawnable>();
                dwn.SetupDespawnTimer();
            }
        }
    }
}
