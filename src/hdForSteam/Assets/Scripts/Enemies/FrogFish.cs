/*
 * FrogFish extends Crab with a burrowed state. With hideOnStart set, Awake freezes the rigidbody,
 * disables the collider, marks it hidden and uses the hidden aggro radius. Aggro, eating a lichen
 * rangoon or dying unburrows it. While hidden it ignores heals, skips view updates, uses the
 * hidden aggro radius and angle, and can always be speared. Animation events spawn lichen
 * rangoons, and SpawnGunkPuddle places puddles on the ground. FrogFishGame is a singleton created
 * on demand that tracks enrolled frog fish and fires its completion event once.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class FrogFish : Crab
{

    // ===========================================================
    #region FIELDS

    [BoxGroup("FrogFish")]
    public bool hideOnStart;
    [BoxGroup("FrogFish")]
    public float hiddenAggroRadiusOverride;
    [BoxGroup("FrogFish")]
    public float hiddenVisualAggroAngleOverride;

    [BoxGroup("FrogFish")]
    public ProjectileEntity glob;
    [BoxGroup("FrogFish")]
    public Transform globSpawnPoint;
    [BoxGroup("FrogFish")]
    public float globVerticalVelocity;

    [BoxGroup("FrogFish")]
    public float globPredictionTime;
    [BoxGroup("FrogFish")]
    public Vector2 minMaxGlobDistance;
    [BoxGroup("FrogFish")]
    public Vector3 globVelocityRandomization;

    [BoxGroup("FrogFish")]
    public float hopForce;

    [BoxGroup("FrogFish")]
    public GameObject gunkPuddle;

    [BoxGroup("FrogFish")]
    public GameObject gunkPuddleBellyFlop;

    [BoxGroup("FrogFish")]
    public Transform gunkPuddleSpawnPoint;

    [BoxGroup("FrogFish")]
    [SerializeField]
    [ReadOnly]
    public bool hidden;

    [BoxGroup("FrogFish")]
    public float executeHPThreshold;

    [BoxGroup("Lichenthrope")]
    public bool isLichenthrope;

    [BoxGroup("Lichenthrope")]
    public Enemy lichenRangoon;
    [BoxGroup("Lichenthrope")]
    public Transform lichenRangoonSpawnPoint;
    [BoxGroup("Lichenthrope")]
    public float lichenRangoonSpawnVelocity;


    public Vector3 currentWalkAnimVec;

    [BoxGroup("FrogFish")]
    public bool isFishGame;
    [BoxGroup("FrogFish")]
    public LayerMask groundLayers;
    public QueryTriggerInteraction ignoreTriggers = QueryTriggerInteraction.Ignore;

    /// <summary>
    /// Frog fish are never focus targets, whatever the base class would return.
    /// </summary>
    public override bool canBeFocused
    {
        get
        {
            return false;
        }
    }

    public override bool currentlySpearable
    {
        get
        {
            // While hidden it can always be speared; otherwise the base rule applies.
            if (hidden) return true;
            return base.currentlySpearable;
        }
    }
    public override float visualAggroAngle
    {
        get
        {
            if (hidden) return hiddenVisualAggroAngleOverride;
            return base.visualAggroAngle;
        }
    }

    #endregion

    // ===========================================================
    #region BUILT-IN UNITY FUNCTIONS

    public override void OnEnable()
    {
        base.OnEnable();

        // Enrollment is deferred a frame through FishGameRoutine.
        if (isFishGame) StartCoroutine(FishGameRoutine());
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Reading instance here creates a FrogFishGame object if none exists.
        FrogFishGame.instance.DeassignFrogFish(this);
    }

    public override void Awake()
    {
        base.Awake();
        if (hideOnStart)
        {
            rb.useGravity = false;
            rb.isKinematic = true;
            collider.enabled = false;
            hidden = true;
            // While hidden and hideOnStart is set, the aggroRadius getter below returns the hidden
            // override whatever is stored.
            aggroRadius = hiddenAggroRadiusOverride;
        }

    }

    public override void TriggerAggro()
    {
        base.TriggerAggro();

        // Aggro while burrowed unburrows it and turns on every renderer.
        if (hideOnStart && hidden)
        {
            OnUnburrow();
            OnMaterializeMeshStart();
        }
    }

    #endregion

    public System.Collections.IEnumerator FishGameRoutine()
    {
        yield return null;
        FrogFishGame.instance.AssignFrogFish(this);
    }

    public void OnUnburrow()
    {
        hidden = false;
        rb.useGravity = true;
        rb.isKinematic = false;
        collider.enabled = true;
    }

    public void OnMaterializeMeshStart()
    {
        // The true argument includes inactive children, so every renderer under the object is
        // enabled.
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = true;
    }

    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
        // Animation event 4 spawns a lichen rangoon, but only if isLichenthrope is set; every
        // index also goes to the base class first.
        if (index == 4)
        {
            SpawnLichenRangoon();
        }
    }

    public void SpawnLichenRangoon()
    {
        if (isLichenthrope)
        {
            Instantiate(lichenRangoon, lichenRangoonSpawnPoint.transform.position, Quaternion.identity);
        }
    }

    public void SpawnGunkPuddle(GameObject prefab, Transform tf, bool randomizeAngle)
    {
        // v is tf's forward. The sphere cast runs backward along -v from this object with radius
        // 0.5 for up to 5 units, on ground layers only and ignoring triggers. It uses the hit
        // point if something is hit, and tf's position otherwise.
        Vector3 v = tf.rotation * Vector3.forward;
        Quaternion q = Quaternion.identity;

        if (randomizeAngle)
        {
            // The rotation stays identity unless randomizeAngle is set. Then it takes tf's
            // rotation with its yaw offset by a random amount between -180 and 180 degrees.
            q = Quaternion.Euler(tf.eulerAngles.x, tf.eulerAngles.y + Random.Range(-180f, 180f), tf.eulerAngles.z);
        }

        Vector3 spawnPosition;
        RaycastHit hit;


        var ray = new Ray(gameObject.transform.position, -v);

        if (Physics.SphereCast(ray, .5f, out hit, 5f, groundLayers, ignoreTriggers))
        {
            spawnPosition = hit.point;
        }
        else
        {
            spawnPosition = tf.position;
        }

        var puddle = Instantiate(prefab, spawnPosition, q);
        // The puddle copies the frog's local scale, so a frog scaled up by 2 leaves a puddle
        // scaled by 2.
        puddle.transform.localScale = this.transform.localScale;
    }

    public override void UpdateView()
    {
        if (!hidden)
        {
            base.UpdateView();
        }
    }

    public override float aggroRadius
    {
        get { if (hideOnStart && hidden) return hiddenAggroRadiusOverride; else return base.aggroRadius; }
    }

    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        // While burrowed and above executeHPThreshold, the grab is refused and the entity
        // released. With a threshold of 30, a hidden frog at 50 health releases, while one at 20
        // is grabbed. An accepted grab fires triggers 6 and 7, completes the game and calls the
        // base grab without a camera transform.
        if (hideOnStart && hidden && health > executeHPThreshold)
        {
            e.GetReleased();
        }
        else
        {
            AnimationTrigger(6);
            AnimationTrigger(7);
            FrogFishGame.instance.CompleteGame();
            base.GrabEntity(e, grabTransform);

        }


    }

    public void EatLichenRangoon(HitEvent hit)
    {
        // Only sources carrying an IdleState component are eaten. Unburrowing first clears hidden,
        // so the Heal override lets the 50 points through.
        if (hit.source.gameObject.GetComponent<IdleState>() != null)
        {
            OnUnburrow();
            Heal(50);
            Destroy(hit.source.gameObject);
        }
    }



    public override void Heal(float healAmount, bool force = false)
    {

        // Heals while burrowed are dropped.
        if (hideOnStart && hidden)
        {
        }
        else
        {
            base.Heal(healAmount, force);
        }

    }

    public override void Die(HitEvent killEvent)
    {
        if (hideOnStart && hidden)
        {
            // Lock-on is released and the frog unburrowed before the base death runs, so it dies
            // with gravity and its collider on. Its renderers are shown afterward.
            killEvent.LockOn(false);
            OnUnburrow();
            base.Die(killEvent);
            OnMaterializeMeshStart();
        }
        else
        {
            base.Die(killEvent);
        }


    }
}

public class FrogFishGame : MonoBehaviour
{
    public static FrogFishGame _instance;

    public static FrogFishGame instance
    {
        get
        {
            // Unity's null check treats a destroyed instance as missing, so a fresh GameObject
            // with this component is created. Its Awake sets _instance, and the assignment then
            // sets the same value.
            return _instance ? _instance : _instance = new GameObject("FrogFishGame").AddComponent<FrogFishGame>();
        }
    }

    public List<FrogFish> frogFish = new List<FrogFish>();
    public bool completed;
    public UnityEvent onCompleted = new UnityEvent();

    public void Awake()
    {
        // Keeps whichever instance registered first, including one created by the getter.
        if (!_instance) _instance = this;
    }

    public void AssignFrogFish(FrogFish f)
    {
        // The Contains check stops a frog fish from being listed twice.
        if (!frogFish.Contains(f)) frogFish.Add(f);
    }

    public void DeassignFrogFish(FrogFish f)
    {
        frogFish.Remove(f);
    }

    public void CompleteGame()
    {
        // Only the first call invokes onCompleted; later grabs change nothing.
        if (completed) return;
        completed = true;
        onCompleted.Invoke();
    }
}
