/*
 * A neutral breakable prop. ProcessHitEvent decides which hits break it, and Break(HitEvent) hides
 * the intact parent, shows the broken one and launches the rigidbodies. It also spawns render
 * properties and a pooled particle, can aggro a Crab, and schedules despawning. The parameterless
 * Break is an inspector button variant. Setup fills the piece arrays from the children. saveState
 * is loaded on every enable and saved on every disable and on each break.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class BreakableProp : Entity
{
    public GameObject intactObjectParent;
    public GameObject brokenObjectParent;

    public Rigidbody[] brokenRigidbodies;
    public DynamicRenderProperties[] renderProperties;
    
    public DynamicRenderProperties[] renderPropertiesToDespawnImmediate;
    public GameObject[] objectsToDestroy;
    
    public bool destroyWholeObject;
    
    public GameObject pooledParticle;
    public float screenshake;
    public bool onlyHeavy;
    public bool aggroEnemy;
    public Crab enemyToAggro;
    public float hitEventKnockbackMultiplier; //Used for holdable to determine how hard containers should break when holding something heavy
    public bool explodeOutward;
    public Transform explodeTransform;
    public float explodeForce;
    public float explodeRadius;

    public bool onlyMantisPunch;
    public bool despawnPiecesAfterBreak;

    /// <summary>
    /// When set, DespawnPieces shrinks or jitters the pieces over despawnTime before hiding them;
    /// otherwise it hides them right after the initial wait.
    /// </summary>
    [BoxGroup("Despawn Properties")] public bool despawn;
    /// <summary>
    /// Seconds DespawnPieces waits before doing anything.
    /// </summary>
    [BoxGroup("Despawn Properties")] public float timeToDestroyGameObject;
    /// <summary>
    /// Length of the despawn loop (which stops 0.25 seconds early), and the delay used by every
    /// Destroy call here.
    /// </summary>
    [BoxGroup("Despawn Properties")] public float despawnTime;
    /// <summary>
    /// Seconds into the loop before piece scaling starts.
    /// </summary>
    [BoxGroup("Despawn Properties")] public float timeBeforeDespawn;
    /// <summary>
    /// Seconds into the loop after which the immediate render properties shrink and the broken
    /// parent is hidden.
    /// </summary>
    [BoxGroup("Despawn Properties")] public float timeBeforeDespawnImmediate;
    [BoxGroup("Despawn Properties")] public bool reverseDespawnFloat;

    public SaveStateKillableEntity saveState;
    public static List<BreakableProp> allMantisBreakableProps = new List<BreakableProp>();

    public override bool NeedsUpdate => true;

    // A prop takes no side, as the shards do: the player's hits break it
    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (saveState != null)
            saveState.LoadFromFile();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (saveState != null)
            saveState.SaveToFile();
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        // Melee and ranged hits always break it; UMAMI hits break it unless onlyMantisPunch is
        // set. Otherwise a HITTER hit breaks it while the player's side is 0 and a PUSH hit while
        // it is 1. Example: an UMAMI hit with onlyMantisPunch set and hitType HITTER still breaks
        // the prop when side is 0.
        if (e.damageType == HitEvent.DAMAGETYPE.MELEE || e.damageType == HitEvent.DAMAGETYPE.RANGED || (!onlyMantisPunch && e.damageType == HitEvent.DAMAGETYPE.UMAMI))
        {
            Break(e);

            return true;
        }
        if (Player.instance.side == 0 && e.hitType == HitEvent.HITTYPE.HITTER)
        {
            Break(e);
            
            return true;
        }
        
        if (Player.instance.side == 1 && e.hitType == HitEvent.HITTYPE.PUSH)
        {
            Break(e);

            return true;
        }

        // Shell hits don't break the prop; they call OnHit on a Hittable that must exist on the
        // intact parent.
        if (e.hitType == HitEvent.HITTYPE.SHELL)
        {
            intactObjectParent.GetComponent<Hittable>().OnHit();
        }

        return false;
    }

    public void Break(HitEvent e)
    {
        intactObjectParent.SetActive(false);

        // Saved at once, so the break is recorded even if the prop is never disabled.
        if (saveState != null)
            saveState.SaveToFile();

        if (intactObjectParent != null && brokenObjectParent != null)
        {
            brokenObjectParent.SetActive(true);

            if (brokenRigidbodies.Length > 0)
            {
                foreach (Rigidbody rigidbody in brokenRigidbodies)
                {
                    // Each piece is reset to its local origin and its stored original scale, so a
                    // repeated break starts from the same pose; every piece needs a
                    // DynamicRenderProperties.
                    rigidbody.transform.localPosition = Vector3.zero;
                    rigidbody.transform.localScale = rigidbody.GetComponent<DynamicRenderProperties>().originalLocalScale;
                    rigidbody.gameObject.SetActive(true);

                    if (!explodeOutward)
                    {
                        // Dividing by the magnitude gives an impulse of length 4 whatever the
                        // distance; with onlyHeavy, a hit with knockbackScale 2 makes it 8.
                        var dir = rigidbody.transform.position - transform.position;
                        if (onlyHeavy)
                            rigidbody.AddForce(dir * 4f / dir.magnitude * e.knockbackScale, ForceMode.Impulse);
                        else
                            rigidbody.AddForce(dir * 4f / dir.magnitude, ForceMode.Impulse);
                    }
                    else
                    {
                        // Explosions centre on explodeTransform when it is set, and otherwise on
                        // the prop.
                        if(explodeTransform != null)
                        {
                            rigidbody.AddExplosionForce(explodeForce, explodeTransform.position, explodeRadius);
                        }
                        else
                        {
                            rigidbody.AddExplosionForce(explodeForce, transform.position, explodeRadius);
                        }
                    }
                }
            }

            if (renderProperties.Length > 0)
            {
                foreach (DynamicRenderProperties prop in renderProperties)
                {
                    if (prop != null)
                        prop.SpawnDynamicRenderProperties();
                }
            }
            
            // These are spawned with a false argument, unlike renderProperties; DespawnPieces
            // later shrinks them.
            if (renderPropertiesToDespawnImmediate.Length > 0)
            {
                foreach (DynamicRenderProperties prop in renderPropertiesToDespawnImmediate)
                {
                    if (prop != null)
                        prop.SpawnDynamicRenderProperties(false);
                }
            }

            if (pooledParticle != null)
            {
                // The position is set again after the pool call.
                var particle = PoolManager.instance.InstantiateFromPool(pooledParticle, transform.position, transform.localRotation);
                particle.transform.position = transform.position;
                particle.gameObject.SetActive(true);

                var despawn = particle.GetComponent<IDespawnable>();
                if (despawn != null) despawn.SetupDespawnTimer();
            }

            if (aggroEnemy)
            {
                //use an enemy given in inspector
                if (enemyToAggro != null)
                {
                    enemyToAggro.ForceAggro();
                }
                else
                {
                    var nearbyEnemies = Physics.OverlapSphere(transform.position, 20f, LayerMask.GetMask("Projectile", "Hitbox"), QueryTriggerInteraction.Collide);
                    Crab closestCrab = null;
                    float minDist = 999f;

                    foreach (Collider col in nearbyEnemies)
                    {
                        var got = col.GetComponent<Crab>();
                        if (got != null)
                        {
                            float dist;

                            if ((dist = (transform.position - got.transform.position).magnitude) < minDist)
                            {
                                minDist = dist;
                                closestCrab = got;
                            }
                        }
                    }

                    if (closestCrab != null)
                    {
                        closestCrab.ForceAggro();
                    }
                }
            }
            
            if(despawnPiecesAfterBreak)
                StartCoroutine(DespawnPieces());

            // A despawnTime of 0 destroys these objects at the end of the frame.
            if (objectsToDestroy.Length > 0)
            {
                foreach (var o in objectsToDestroy)
                {
                    if (o != null)
                        Destroy(o, despawnTime);
                }
            }

        }



        // The sound plays even when either parent is missing, but not while the overworld is
        // loading or when there is no GameManager.
        if (GameManager.instance != null && !GameManager.instance.overworldLoading)
            AudioManager.PlayOneShot(FMODEvents.instance.objBreakGlassFlash, gameObject);

    }

    /// <summary>
    /// Waits timeToDestroyGameObject, then either destroys everything after despawnTime or animates
    /// and hides the pieces. Example with despawnTime 2 and timeBeforeDespawn 0.5: the loop runs
    /// while elapsed &lt; 1.75, and t = (elapsed - 0.5) / 1.25. At 1.125 seconds, t is 0.5, so with
    /// reverseDespawnFloat each piece is at half its original scale.
    /// </summary>
    public IEnumerator DespawnPieces()
    {
        yield return new WaitForSeconds(timeToDestroyGameObject);
        if (destroyWholeObject)
        {
            // The intact parent is destroyed only when despawnTime is positive; the broken parent
            // and this object are destroyed either way.
            if (despawnTime > 0)
                Destroy(intactObjectParent, despawnTime);
            Destroy(brokenObjectParent, despawnTime);
            Destroy(gameObject, despawnTime);
        }
        else
        {
            if (despawn)
            {
                float start = Time.timeSinceLevelLoad;
                float t = 0f;
                while (Time.timeSinceLevelLoad - start < despawnTime - 0.25f)
                {
                    // t and the random factor are computed before the yield, so they are applied
                    // one frame later.
                    t = Mathf.Clamp01((Time.timeSinceLevelLoad - start - timeBeforeDespawn) / (despawnTime - 0.25f - timeBeforeDespawn));
                    float randomRange = Random.Range(0.95f, 1.05f);
                    yield return null;
                    if (Time.timeSinceLevelLoad - start > timeBeforeDespawn)
                    {
                        if (reverseDespawnFloat)
                        {
                            foreach (Rigidbody rigidbody in brokenRigidbodies)
                            {
                                rigidbody.transform.localScale = (1f - t) * rigidbody.GetComponent<DynamicRenderProperties>().originalLocalScale;
                            }
                        }
                        else
                        {
                            foreach (Rigidbody rigidbody in brokenRigidbodies)
                            {
                                // Without reverseDespawnFloat, the same random factor multiplies
                                // every piece each frame and compounds on the previous scale.
                                rigidbody.transform.localScale = randomRange * rigidbody.transform.localScale;
                            }
                        }
                    }
                    // Once past the threshold, every frame restarts StartShrink(0.25) on each prop
                    // and hides the broken parent again.
                    if (Time.timeSinceLevelLoad - start > timeBeforeDespawnImmediate)
                    {
                        foreach (var prop in renderPropertiesToDespawnImmediate)
                        {
                            prop.StartShrink(0.25f);
                            if (brokenObjectParent != null) brokenObjectParent.SetActive(false);
                        }
                    }
                }
            }

            // Reached after the loop, or right away when despawn is off: all pieces are
            // deactivated.
            foreach (Rigidbody rigidbody in brokenRigidbodies)
            {
                rigidbody.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Same as DespawnPieces without the initial timeToDestroyGameObject wait, so the despawn
    /// starts on the first frame.
    /// </summary>
    public IEnumerator DespawnPiecesImmediate()
    {        
        if (destroyWholeObject)
        {
            if (despawnTime > 0)
                Destroy(intactObjectParent, despawnTime);
            Destroy(brokenObjectParent, despawnTime);
            Destroy(gameObject, despawnTime);
        }
        else
        {
            if (despawn)
            {
                float start = Time.timeSinceLevelLoad;
                float t = 0f;
                while (Time.timeSinceLevelLoad - start < despawnTime - 0.25f)
                {
                    t = Mathf.Clamp01((Time.timeSinceLevelLoad - start - timeBeforeDespawn) / (despawnTime - 0.25f - timeBeforeDespawn));
                    float randomRange = Random.Range(0.95f, 1.05f);
                    yield return null;
                    if (Time.timeSinceLevelLoad - start > timeBeforeDespawn)
                    {
                        if (reverseDespawnFloat)
                        {
                            foreach (Rigidbody rigidbody in brokenRigidbodies)
                            {
                                rigidbody.transform.localScale = (1f - t) * rigidbody.GetComponent<DynamicRenderProperties>().originalLocalScale;
                            }
                        }
                        else
                        {
                            foreach (Rigidbody rigidbody in brokenRigidbodies)
                            {
                                rigidbody.transform.localScale = randomRange * rigidbody.transform.localScale;
                            }
                        }
                    }
                    if (Time.timeSinceLevelLoad - start > timeBeforeDespawnImmediate)
                    {
                        foreach (var prop in renderPropertiesToDespawnImmediate)
                        {
                            prop.StartShrink(0.25f);
                            if (brokenObjectParent != null) brokenObjectParent.SetActive(false);
                        }
                    }
                }
            }

            foreach (Rigidbody rigidbody in brokenRigidbodies)
            {
                rigidbody.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Inspector button variant of Break(HitEvent) with these differences: pieces get a scale of
    /// one, and the onlyHeavy impulse uses hitEventKnockbackMultiplier. Explosions always centre on
    /// the prop, enemyToAggro and the immediate render properties are ignored, and there is no save
    /// and no sound.
    /// </summary>
    [Button]
    public void Break()
    {
        intactObjectParent.SetActive(false);

        if (intactObjectParent != null && brokenObjectParent != null)
        {
            brokenObjectParent.SetActive(true);

            if (brokenRigidbodies.Length > 0)
            {
                foreach (Rigidbody rigidbody in brokenRigidbodies)
                {
                    rigidbody.transform.localPosition = Vector3.zero;
                    rigidbody.transform.localScale = Vector3.one;
                    rigidbody.gameObject.SetActive(true);

                    if (!explodeOutward)
                    {
                        var dir = rigidbody.transform.position - transform.position;
                        if (onlyHeavy)
                            rigidbody.AddForce(dir * 4f / dir.magnitude * hitEventKnockbackMultiplier, ForceMode.Impulse);
                        else
                            rigidbody.AddForce(dir * 4f / dir.magnitude, ForceMode.Impulse);
                    }
                    else
                    {
                        rigidbody.AddExplosionForce(explodeForce, transform.position, explodeRadius);
                    }
                }
            }

            if (renderProperties.Length > 0)
            {
                foreach (DynamicRenderProperties prop in renderProperties)
                {
                    if (prop != null)
                        prop.SpawnDynamicRenderProperties();
                }
            }

            if (pooledParticle != null)
            {
                var particle = PoolManager.instance.InstantiateFromPool(pooledParticle, transform.position, transform.localRotation);
                particle.transform.position = transform.position;
                particle.gameObject.SetActive(true);

                var despawn = particle.GetComponent<IDespawnable>();
                if (despawn != null) despawn.SetupDespawnTimer();
            }

            // Always searches for the nearest Crab, even when enemyToAggro is set.
            if (aggroEnemy)
            {
                var nearbyEnemies = Physics.OverlapSphere(transform.position, 20f, LayerMask.GetMask("Projectile", "Hitbox"), QueryTriggerInteraction.Collide);
                Crab closestCrab = null;
                float minDist = 999f;

                foreach (Collider col in nearbyEnemies)
                {
                    var got = col.GetComponent<Crab>();
                    if (got != null)
                    {
                        float dist;

                        if ((dist = (transform.position - got.transform.position).magnitude) < minDist)
                        {
                            minDist = dist;
                            closestCrab = got;
                        }
                    }
                }

                if (closestCrab != null)
                {
                    closestCrab.ForceAggro();
                }
            }
            
            if(despawnPiecesAfterBreak)
                StartCoroutine(DespawnPieces());
            
            if (objectsToDestroy.Length > 0)
            {
                foreach (var o in objectsToDestroy)
                {
                    if (o != null)
                        Destroy(o, despawnTime);
                }
            }
        }
    }

    /// <summary>
    /// Inspector button that fills renderProperties from the intact parent's hierarchy and
    /// brokenRigidbodies from the broken parent's. For each DynamicRenderProperties without its own
    /// Renderer, it checks at most its first 10 children; each child that has a Renderer supplies a
    /// mesh and materials. These go into the drp's mesh and meshRenderer fields, which are read by
    /// reflection.
    /// </summary>
    [Button]
    public void Setup()
    {
        renderProperties = intactObjectParent.GetComponentsInChildren<DynamicRenderProperties>();
        brokenRigidbodies = brokenObjectParent.GetComponentsInChildren<Rigidbody>();

        foreach (var drp in renderProperties)
        {
            if (drp.GetComponent<Renderer>() == null)
            {
                if (drp.transform.childCount <= 0) continue;
                for (int i = 0; i < drp.transform.childCount && i < 10; i++)
                {
                    if (drp.transform.GetChild(i).GetComponent<Renderer>() != null)
                    {
                        var child = drp.transform.GetChild(i).gameObject;
                        // GetField(string) finds only public fields, so these three must be public
                        // fields with exactly these names.
                        var mf = (MeshFilter)drp.GetType().GetField("mesh").GetValue(drp);
                        var mr = (MeshRenderer)drp.GetType().GetField("meshRenderer").GetValue(drp);
                        var smr = (SkinnedMeshRenderer)drp.GetType().GetField("skinnedMeshRenderer").GetValue(drp);
                        
                        // A skinned renderer on the drp takes precedence; otherwise the child's
                        // MeshFilter and MeshRenderer are used.
                        mf.sharedMesh = (smr != null)
                            ? smr.sharedMesh
                            : child.GetComponent<MeshFilter>().sharedMesh;
                        
                        mr.materials = (smr != null)
                            ? smr.materials
                            : child.GetComponent<MeshRenderer>().materials;
                        
                        // The source renderer's materials are emptied so the materials remain only
                        // on the drp's MeshRenderer.
                        if (smr != null)
                            smr.materials = Array.Empty<Material>();
                            
                        else
                        {
                            mr.materials = child.GetComponent<MeshRenderer>().materials;
                            child.GetComponent<MeshRenderer>().materials = Array.Empty<Material>();
                            // In the non-skinned case, the drp object also takes the child's name.
                            drp.gameObject.name = child.name;
                        }
                    }
                }
            }
        }
    }
}
