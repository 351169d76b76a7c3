/*
 * Carries entities standing on a platform by adding the platform's per-step change in position and
 * Euler angles to each of them. Entities join through trigger contacts or the static entry/exit
 * messages, which find the platform by GameObject in a shared registry filled in Awake. Leaving is
 * deferred through entitiesToRemove and applied at the start of the next update. Each update, in
 * FixedUpdate or LateUpdate as runInFixedUpdate picks, handles removals, measures deltas against
 * the last pose, moves entities and records the pose.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    [SerializeField] public List<Entity> movingEntities;
    /// <summary>
    /// Pending removals; only the keys are used and the values are always 0. Kept apart from
    /// movingEntities so an exit and a re-entry in the same step cancel out instead of detaching
    /// the entity.
    /// </summary>
    public Dictionary<Entity, float> entitiesToRemove = new Dictionary<Entity, float>();
    public bool runInFixedUpdate = true;
    public Rigidbody rb; //This must have constraints Freeze Position X and Z, and Freeze Rotation X and Z.
    public Vector3 oldPos;
    public Vector3 oldEuler;
    public Vector3 deltaPosition;
    public float deltaRotationX;
    public float deltaRotationY;
    public float deltaRotationZ;
    public Transform testTransform;
    public Entity[] parentEntities;
    public Entity[] ignoredEntities;
    public bool useOnTriggerEnter = false;
    public Vector3 parentObjectOffset;
    /// <summary>
    /// Shared by every platform and created by the first Awake, so the static lookups below expect
    /// at least one platform to have woken.
    /// </summary>
    public static Dictionary<GameObject, MovingPlatform> ALLPLATFORMOBJECTS;

    public Collider[] colliders;

    public virtual void Awake()
    {
        if (ALLPLATFORMOBJECTS == null)
        {
            ALLPLATFORMOBJECTS = new Dictionary<GameObject, MovingPlatform>();
        }
        ALLPLATFORMOBJECTS[gameObject] = this;
    }
    public void OnDestroy()
    {
        ALLPLATFORMOBJECTS.Remove(gameObject);
    }

    public void UpdateRemoveEntities()
    {
        if (entitiesToRemove.Count > 0)
        {
            foreach (KeyValuePair<Entity, float> entry in entitiesToRemove)
            {
                entry.Key.currentPlatform = null;
                movingEntities.Remove(entry.Key);
            }
            entitiesToRemove.Clear();
        }
    }

    public void UpdateEntityPosition()
    {
        rb.MovePosition(transform.position);
        rb.MoveRotation(transform.rotation);
        // Walks backwards so RemoveAt does not skip the next entry; Unity's == null also catches
        // entities destroyed while still listed.
        for (var i = movingEntities.Count - 1; i >= 0; i--)
        {
            if (movingEntities[i] == null)
            {
                movingEntities.RemoveAt(i);
            }
            else
            {
                movingEntities[i].transform.position += deltaPosition;
                // Euler components wrap at 360, so a platform turning from 359 to 1 degrees gives
                // a delta of -358, which yields the same orientation as turning by +2.
                movingEntities[i].transform.eulerAngles += new Vector3(deltaRotationX, deltaRotationY, deltaRotationZ);
            }
        }
    }
    public virtual void FixedUpdate()
    {
        if (runInFixedUpdate)
        {
            // Removals run before the deltas are applied, so an entity that left during this step
            // is not carried one more time.
            UpdateRemoveEntities();
            deltaPosition = transform.position - oldPos;
            deltaRotationX = transform.eulerAngles.x - oldEuler.x;
            deltaRotationY = transform.eulerAngles.y - oldEuler.y;
            deltaRotationZ = transform.eulerAngles.z - oldEuler.z;
            UpdateEntityPosition();
            // Stored after moving the entities; without this the next delta would be measured from
            // an older pose and entities would move by the accumulated distance.
            oldPos = transform.position;
            oldEuler = transform.eulerAngles;
        }
    }

    public void LateUpdate()
    {
        if (!runInFixedUpdate)
        {
            UpdateRemoveEntities();
            deltaPosition = transform.position - oldPos;
            deltaRotationX = transform.eulerAngles.x - oldEuler.x;
            deltaRotationY = transform.eulerAngles.y - oldEuler.y;
            deltaRotationZ = transform.eulerAngles.z - oldEuler.z;
            UpdateEntityPosition();
            oldPos = transform.position;
            oldEuler = transform.eulerAngles;
        }
    }

    public void AddStandingEntity(Entity e)
    {
        // Cancels any pending removal so an exit followed by a re-entry leaves the entity on the
        // platform.
        entitiesToRemove.Remove(e);
        movingEntities.Add(e);
    }

    public void RemoveStandingEntity(Entity e)
    {        
        entitiesToRemove.TryAdd(e, 0);
    }


    public void OnTriggerEnter(Collider coll)
    {
        if (!useOnTriggerEnter)
        {
            return;
        }
        Hurtbox hurtbox = coll.GetComponent<Hurtbox>();
        if (hurtbox == null)
        {
            return;
        }
        Entity e = hurtbox.rootEntity;
        // Only claims entities not already on some platform and marks them as on this one; the
        // static entry message below skips this check.
        if (e.currentPlatform == null)
        {
            e.currentPlatform = this;
            AddStandingEntity(e);
        }
    }

    public void OnTriggerExit(Collider coll)
    {
        if (!useOnTriggerEnter)
        {
            return;
        }

        Hurtbox hurtbox = coll.GetComponent<Hurtbox>();
        if (hurtbox == null)
        {
            return;
        }
        if (ignoredEntities == null || !(ignoredEntities.Length > 0) || !ignoredEntities.Contains(hurtbox.rootEntity))
        {
            RemoveStandingEntity(hurtbox.rootEntity);
        }

    }

    public void OnEnable()
    {
        colliders = gameObject.GetComponentsInChildren<Collider>(true);
        foreach (Collider collider in colliders)
        {
            // Any solid collider among the children moves this object and every descendant onto
            // the Spline layer; trigger-only platforms keep their layers.
            if (!collider.isTrigger)
            {
                gameObject.layer = LayerMask.NameToLayer("Spline");
                Transform[] ts = GetComponentsInChildren<Transform>(true);
                foreach (Transform t in ts)
                {
                    t.gameObject.layer = LayerMask.NameToLayer("Spline");
                }
            }
        }
    }
    public void OnDisable()
    {
        if (movingEntities != null)
        {
            // Clears each listed entity's currentPlatform so none keeps pointing at a disabled
            // platform; null entries are just dropped.
            while (movingEntities.Count > 0)
            {
                if (movingEntities[0] != null)
                {
                    movingEntities[0].currentPlatform = null;
                }
                movingEntities.RemoveAt(0);
            }
        }
    }

    public static bool ObjectIsPlatform(GameObject g)
    {
        return ALLPLATFORMOBJECTS.ContainsKey(g);
    }
    
    public static MovingPlatform TryGetPlatformFromObject(GameObject g)
    {
        ALLPLATFORMOBJECTS.TryGetValue(g, out MovingPlatform val); //Does nothing if it cant find one.
        return val;
    }
    
    public static bool TrySendPlatformEntryMessage(GameObject platformObject, Entity landedEntity)
    {
        
        // Returns false when the object is not a registered platform; unlike OnTriggerEnter this
        // does not set the entity's currentPlatform.
        if(ALLPLATFORMOBJECTS.TryGetValue(platformObject, out MovingPlatform val))
        {
            val.AddStandingEntity(landedEntity);
            return true;
        }
        return false;
        
    }

    public static bool TrySendPlatformExitMessage(GameObject platformObject, Entity removedEntity)
    {
        
        if(ALLPLATFORMOBJECTS.TryGetValue(platformObject, out MovingPlatform val))
        {
            val.RemoveStandingEntity(removedEntity);
            return true;
        }
        return false;
    }
}
