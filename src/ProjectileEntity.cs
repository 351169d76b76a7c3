/*
 * Moves a rigidbody projectile from launch to impact. Launch, or Create, sets owner, speed and
 * timers; the Lob overloads wait, aim along z toward a target and then call Launch. FixedUpdate
 * enforces lifetime, speed and range limits, sweeps ahead with a spherecast when enabled, sticks
 * the projectile where it drops to y 0 and turns it to face its velocity. Deflecting parries hand
 * ownership, and with it the team, to the parrier, while Impact, BreakOnHit, Explode and
 * StickIntoPoint spawn effects or pin it in place.
 */
using UnityEngine;
using System.Collections;
using Unity.Mathematics;
using FMOD;
using FMODUnity;
using FMOD.Studio;
using DG.Tweening;
using System.Dynamic;
using System.IO.IsolatedStorage;
using System.Linq;
using Steamworks;
using NaughtyAttributes;
public partial class ProjectileEntity : Entity, ISpawned
{
    [BoxGroup("Projectile")]
    public GameObject projectileObject;

    [BoxGroup("Projectile")]
    public bool stick;

    [BoxGroup("Projectile")]
    [ShowIf("stick")]
    public Transform stickPoint;

    [BoxGroup("Parries")]
    public bool canBeParried = true;

    /// <summary>
    /// Break destroys the projectile on parry; the two deflection types push it and hand it to the
    /// parrier.
    /// </summary>
    public enum ParryDeflectionType
    {
        Break,
        ReturnDeflection,
        BounceDeflection
    };
    [BoxGroup("Parries")]
    public ParryDeflectionType parryDeflectionType;

    [BoxGroup("Parries")]
    public float parryDeflectionSpeed = 5f;


    [BoxGroup("Projectile")]
    public bool destroyOnHit = true;

    [BoxGroup("Projectile")]
    public float delayBeforeDrag = 0f;

    [BoxGroup("Projectile")]
    public float forcedDestroyTime = 10f;

    [BoxGroup("Projectile")]
    public bool enableGravityWithDrag = false;

    [BoxGroup("Projectile")]
    public float defaultSpeed = 30f;

    public Vector3 Facing
    {
        get
        {
            return transform.forward;
        }
        set
        {
            transform.forward = value;
        }
    }

    public Rigidbody RB { get { return rb; } }
    [BoxGroup("Projectile")]
    public float drag = 0f;

    [ReadOnly]
    public Entity source;
    public float timeLaunched = 0f;

    public float timeLaunchedFlexible = 0f;
    [BoxGroup("Homing")]
    [ReadOnly]
    public Entity homingTarget = null;

    [BoxGroup("Homing")]
    [ReadOnly]
    public bool homingXZOnly = false;

    [BoxGroup("Homing")]
    public bool aimTowardHomingVelocity = true;

    [BoxGroup("Homing")]
    public float homingTime = 1f;

    [BoxGroup("Homing")]
    public float homingRate = 0f;

    [BoxGroup("Homing")]
    public float homingWaitTime = 0f;

    [BoxGroup("Homing")]
    [Range(0f, 1f)]
    public float limitYHomingFactor = 0f;

    /// <summary>
    /// prevPos and prevRot hold the position and the body's velocity from the end of the previous
    /// FixedUpdate; TrySpherecast sweeps from them.
    /// </summary>
    public Vector3 prevPos;
    public Vector3 prevRot;
    public Vector3 startingPosition;

    [BoxGroup("Projectile")]
    public float maxRange;

    [BoxGroup("Velocity")]
    public bool gainVelocity = false;

    [BoxGroup("Velocity")]
    public float velocityForce = 40f;

    [BoxGroup("Velocity")]
    public AnimationCurve velocityOverTimeCurve;

    [BoxGroup("Projectile Juice")]

    public float shake = 0.0f;

    [BoxGroup("Projectile Juice")]
    public ParticleSystem lingeringTrailFX;

    [BoxGroup("Projectile Juice")]
    public TrailRenderer lingeringTrailRendererFX;

    [BoxGroup("Projectile Juice")]
    public GameObject breakFX;

    [BoxGroup("Projectile Juice")]
    public GameObject stickFX;

    [BoxGroup("Projectile Juice")]
    public bool setStickFXToNormal = false;

    [BoxGroup("Projectile")]
    public Explosion explosionOnImpact;

    [BoxGroup("Projectile")]
    public bool neutralExplosion = false;
    [BoxGroup("Audio")]
    public string impactEvent;

    [BoxGroup("Audio")]
    public FMODUnity.StudioEventEmitter travelEventEmitter;

    [BoxGroup("Spherecasting")]
    public bool sphereCastWhileTraveling = false;



    /// <summary>
    /// When source is unset, bulletOwner is returned instead.
    /// </summary>
    public override Entity sourceEntity //this is OVERRIDDEN on purpose so that weapon projectiles don't have to store a reference to their source
    {
        get
        {
            if (source)
            {
                return source;
            }
            else
            {
                return bulletOwner;
            }
        }
    }

    public Vector3 prevVelocity = Vector3.zero;
    [BoxGroup("Spherecasting")]
    [ShowIf("sphereCastWhileTraveling")]
    public Hitbox hitbox;
    [BoxGroup("Spherecasting")]
    [ShowIf("sphereCastWhileTraveling")]
    public float radius = 1.0f;

    [BoxGroup("Spherecasting")]
    [ShowIf("sphereCastWhileTraveling")]
    public LayerMask layerMask;

    public Vector3 previousVelocity
    {
        get
        {
            return prevVelocity;
        }
        set
        {
            prevVelocity = value;
        }
    }



    //Functions
    public void Launch(Entity launcher, Vector3 velocity, Entity homingTarget = null, bool raycastFromEntity = false)
    {
        // Limits forcedDestroyTime to 0–10 s, so longer inspector values are cut to 10.
        forcedDestroyTime = Mathf.Clamp(forcedDestroyTime, 0f, 10f);

        name = "Projectile - Owner " + launcher.gameObject.name;

        enabled = true;

        // Only the direction of the given velocity is kept; (0, 10, 10) becomes about (0, 21.2,
        // 21.2) at the default speed of 30.
        velocity = velocity.normalized * defaultSpeed;

        source = launcher;
        bulletOwner = launcher;
        // source and bulletOwner start equal; a deflecting parry later changes only bulletOwner.
        this.homingTarget = homingTarget;

        body.constraints = RigidbodyConstraints.None;

        if (delayBeforeDrag > 0)
        {
            // A 0-to-0 tween with an empty callback serves as a timer, so drag is applied only
            // after delayBeforeDrag seconds; with no delay, Launch assigns no drag.
            DOVirtual.Float(0f, 0f, delayBeforeDrag, (float x) => { }).OnComplete(() =>
            {
                body.drag = drag;
            }
            );
        }

        body.velocity = velocity;

        if (gainVelocity)
        {
            // Waits for the time of the curve's last key, so the curve needs at least one key,
            // then eases speed from the launch speed to velocityForce over 0.5 s, keeping the
            // body's direction at that moment.
            DOVirtual.Float(0f, 0f, velocityOverTimeCurve.keys[velocityOverTimeCurve.keys.Length - 1].time, (float x) => { }).OnComplete(() =>
            {
                if (gainVelocity)
                {
                    DOVirtual.Float(velocity.magnitude, velocityForce, 0.5f, (float x) => { body.velocity = body.velocity.normalized * x; }).SetEase(Ease.InSine);
                }
                // Cleared once the boost starts, so later Launch calls on this object skip it.
                gainVelocity = false;
            }
            );
        }

        playedImpactSound = false;

        // Fixed time is used to match the lifetime check in FixedUpdate, and startingPosition is
        // the origin for maxRange.
        timeLaunched = Time.fixedTime;
        startingPosition = transform.position;
    }
    //Lob in direction of target
    public void Lob(Entity launcher, Entity target, float verticalVelocity, float minZDist, float maxZdist)
    {
        // Waits delayBeforeDrag plus 0.5 s, so the target's position is read at launch time, not
        // when Lob is called.
        DOVirtual.Float(0f, 0f, delayBeforeDrag + 0.5f, (float x) => { }).OnComplete(() =>
        {
            // bulletOwner is read here before Launch assigns it, so it must already be set; the ID
            // is its name plus a random number from 1 to 9999 and is shared with the owner.
            string bulletID = bulletOwner.gameObject.name + UnityEngine.Random.Range(1, 10000);
            bulletOwner.bulletID = bulletID;
            name = bulletID;
            UnityEngine.Vector3 flatVel = target.transform.position - transform.position;
            UnityEngine.Vector3 velocity;
            // Keeps the z offset within [minZDist, maxZdist] on the target's side: with limits 2
            // and 8, -12 becomes -8 and 0.5 becomes 2; an offset of exactly 0 takes the positive
            // branch.
            if (flatVel.z < 0)
            {
                flatVel.z = Mathf.Clamp(flatVel.z, -maxZdist, -minZDist);
            }
            else
            {
                flatVel.z = Mathf.Clamp(flatVel.z, minZDist, maxZdist);
            }
            // Launch rescales this vector to defaultSpeed, so z and verticalVelocity set only the
            // launch angle; 10 and 10 launch at 45°.
            velocity.z = flatVel.z;
            velocity.x = 0;
            velocity.y = verticalVelocity;
            Launch(launcher, velocity, target, false);
            doneLaunching = true;
         }
         );
    }

    public void Lob(Entity launcher, Entity target, float verticalVelocity, float minZDist, float maxZdist, float predictionTime)
    {
        DOVirtual.Float(0f, 0f, delayBeforeDrag + 0.5f, (float x) => { }).OnComplete(() =>
        {
            string bulletID = bulletOwner.gameObject.name + UnityEngine.Random.Range(1, 10000);
            bulletOwner.bulletID = bulletID;
            name = bulletID;

            UnityEngine.Vector3 flatVel = target.transform.position  - transform.position;
            UnityEngine.Vector3 velocity;
            if (flatVel.z < 0)
            {
                flatVel.z = Mathf.Clamp(flatVel.z, -maxZdist, -minZDist);
            }
            else
            {
                flatVel.z = Mathf.Clamp(flatVel.z, minZDist, maxZdist);
            }
            velocity.z = flatVel.z;
            velocity.x = 0;
            velocity.y = verticalVelocity;
            Launch(launcher, velocity, target, false);
            doneLaunching = true;
        }
        );
    }

    public void Lob(Entity launcher, Entity target, float verticalVelocity, float minZDist, float maxZdist, float predictionTime, Vector3 velocityRandomization)
    {
        DOVirtual.Float(0f, 0f, delayBeforeDrag + 0.5f, (float x) => { }).OnComplete(() =>
        {
            string bulletID = bulletOwner.gameObject.name + UnityEngine.Random.Range(1, 10000);
            bulletOwner.bulletID = bulletID;
            name = bulletID;
            //end time of thrown chaos ball
            float landingTime = -0.5f
                + Mathf.Sqrt((body.drag * body.drag + 1) / (4 * body.drag * body.drag * body.drag * body.drag) + verticalVelocity / (9.81f * body.drag) - 1 / (2 * body.drag * body.drag))
                - 1 / (2 * body.drag);

            // landingTime comes from the body's drag, verticalVelocity and gravity 9.81; the
            // target's velocity over landingTime plus predictionTime shifts the aim toward where
            // it will be.
            Vector3 predict = target.body.velocity * (landingTime + predictionTime);

            // velocityRandomization joins the offset before the z clamp, so only its z part
            // affects the launch.
            UnityEngine.Vector3 flatVel = target.transform.position - transform.position + predict + velocityRandomization;
            UnityEngine.Vector3 velocity;
            if (flatVel.z < 0)
            {
                flatVel.z = Mathf.Clamp(flatVel.z, -maxZdist, -minZDist);
            }
            else
            {
                flatVel.z = Mathf.Clamp(flatVel.z, minZDist, maxZdist);
            }
            velocity.z = flatVel.z;
            velocity.x = 0;
            velocity.y = verticalVelocity;
            Launch(launcher, velocity, target, false);
            doneLaunching = true;
        }
         );
    }

    /// <summary>
    /// The team follows bulletOwner, so a parry that reassigns the owner also switches sides;
    /// without an owner it is VOID.
    /// </summary>
    public override TEAM team
    {
        get
        {
            if (bulletOwner)
            {
                return bulletOwner.team;
            }
            else
            {
                return TEAM.VOID;
            }
        }
    }

    public override bool isRangedAttackEntity
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the later steps here still run on the step
    /// that triggers them.
    /// </summary>
    public virtual void FixedUpdate()
    {
        // Counts from timeLaunched: launched at 3.0 with a limit of 10, it is removed on the first
        // step at or after 13.0.
        if (forcedDestroyTime >= 0)
        {
            if (Time.fixedTime - timeLaunched >= forcedDestroyTime)
            {
                Destroy(gameObject);
            }
        }

        if (body.velocity.magnitude < 0.01f)
        {
            Destroy(gameObject);
        }

        if (Vector3.Distance(transform.position, startingPosition) >= maxRange)
        {
            Destroy(gameObject);
        }

        TrySpherecast();

        // Reaching y 0 with a stickPoint pins the projectile at the previous position flattened to
        // y 0, with the normal pointing against its horizontal travel.
        if (transform.position.y <= 0 && prevPos != null && stickPoint != null)
        {
            StartCoroutine(StickIntoPoint(new Vector3(prevPos.x, 0, prevPos.z), -new Vector3(prevRot.x, 0, prevRot.z).normalized, null));
        }

        // Stored after the sweep so the next TrySpherecast starts from this step's end.
        prevPos = transform.position;
        prevRot = body.velocity;

        // Skipped at zero speed, where LookRotation has no direction.
        if (body.velocity.magnitude > 0) transform.rotation = Quaternion.LookRotation(body.velocity.normalized);
    }

    /// <summary>
    /// Runs only with sweeping enabled, an owner and a hitbox; the sphere covers one physics step
    /// of travel, e.g. speed 30 and a 0.02 s step sweep 0.6 units.
    /// </summary>
    public void TrySpherecast()
    {
        if (sphereCastWhileTraveling && bulletOwner && hitbox)
        {
            RaycastHit hit;

            // A hit snaps the projectile to the contact point and passes the collider, point and
            // normal to the collision overload with its flag set to true.
            if (Physics.SphereCast(prevPos, radius, prevRot.normalized, out hit, prevRot.magnitude * Time.fixedDeltaTime, layerMask, QueryTriggerInteraction.Ignore) && !hit.collider.isTrigger)
            {
                transform.position = hit.point;
                OnCollisionEnter(hit.collider, true, hit.point, hit.normal);
            }
            else
            { 
                Vector3 velocity = prevRot;
               
                transform.position = transform.position + velocity * Time.fixedDeltaTime;
            }
        }
    }

    public virtual void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject && (coll.gameObject != gameObject))
        {
            // The hit point is the current position and the normal is the previous velocity
            // reversed, with the flag set to false.
            OnCollisionEnter(coll.collider, false, transform.position, -previousVelocity.normalized);
        }
    }


    public virtual void HitSomething(HitEvent e)
    {

    }

    /// <summary>
    /// When canBeParried is false the parry is ignored entirely, sound included.
    /// </summary>
    public override void GetParried(HitEvent e)
    {
        if (canBeParried)
        {
            if (parryDeflectionType != ParryDeflectionType.Break)
            {
                switch (parryDeflectionType)
                {
                    case ParryDeflectionType.ReturnDeflection:
                        bulletOwner = e.source;
                        // VelocityChange adds parryDeflectionSpeed toward the parrier onto the
                        // current velocity, ignoring mass.
                        body.AddForce((e.source.transform.position - transform.position).normalized * parryDeflectionSpeed, ForceMode.VelocityChange);
                        break;
                    case ParryDeflectionType.BounceDeflection:
                        // Mostly upward with a slight reversal: velocity (0, 0, -10) gives (0, 10,
                        // 1), about (0, 0.995, 0.1) once normalized, then scaled by
                        // parryDeflectionSpeed.
                        Vector3 force = Vector3.zero;

                        force.y = body.velocity.magnitude;
                        force += -body.velocity.normalized;
                        force.Normalize();

                        bulletOwner = e.source;

                        body.AddForce(force * parryDeflectionSpeed, ForceMode.VelocityChange);
                        break;
                    default:
                        break;
                }
                TakeDamage(e);
            }
            else
            {
                BreakOnHit();
            }


            FMODUnity.RuntimeManager.PlayOneShotAttached("event:/SFX/Parry/BuzzSaw_Parried", gameObject);
        }
    }

    public virtual void BreakOnHit()
    {
        // Impact runs first, so the stick effect and impact sound happen on breaking too.
        Impact();

        if (breakFX)
        {
            GameObject breakObj = Instantiate(breakFX, transform.position, Quaternion.identity);
            breakObj.SetActive(true);

            EstablishPoolReferences(breakObj, 5);
        }

        Destroy(gameObject);
    }

    public virtual void Impact()
    {
        if (stickFX)
        {
            GameObject fx = Instantiate(stickFX, transform.position, Quaternion.identity);
            if (setStickFXToNormal)
            {
                fx.transform.forward = transform.up;
            }
            fx.SetActive(true);
            EstablishPoolReferences(fx, 5);
        }

        if (!string.IsNullOrEmpty(impactEvent))
        {
            FMODUnity.RuntimeManager.PlayOneShot(impactEvent, transform.position);
        }
        playedImpactSound = true;
    }

    public virtual void Explode()
    {
        if (explosionOnImpact)
        {
            // Only an active object spawns the blast, credited to the current owner, so a
            // deflected projectile's blast belongs to the parrier.
            if (gameObject.activeSelf)
            {
                Explosion ex = Instantiate(explosionOnImpact, transform.position, Quaternion.identity);
                ex.source = bulletOwner;
                ex.gameObject.SetActive(true);

                EstablishPoolReferences(ex.gameObject);
            }
        }
    }

    public IEnumerator StickIntoPoint(Vector3 point, Vector3 normal, Transform parent, bool stuckInEntity = false, Collision coll = null)
    {
        // Waits one physics step before pinning the projectile and orienting it from normal.
        yield return new WaitForFixedUpdate();

        prevPos = point;
        transform.position = point;
        normal = Vector3.Normalize(normal);
        // v3 is a horizontal axis across the surface and v31 points up the slope within it; the
        // normal is flipped only when the absolute signed angle from normal to v31 around v3,
        // modulo 180, lies strictly between 45 and 90.
        Vector3 v3 = Vector3.Cross(normal, Vector3.up);
        Vector3 v31 = Vector3.Cross(v3, normal);

        if (stickPoint)
        {
            // With a parent, the offset is turned into the parent's local axes by rotation only;
            // without one, the world point is used directly.
            stickPoint.localPosition = parent ? parent.InverseTransformDirection(point - parent.position) : point;
            stickPoint.localRotation = Quaternion.LookRotation((Mathf.Abs(Vector3.SignedAngle(normal, v31, v3)) % 180f < 90 && Mathf.Abs(Vector3.SignedAngle(normal, v31, v3)) % 180f > 45) ? -normal : normal, GetComponent<Rigidbody>().velocity);
        }
        else
        {
            transform.localPosition = parent ? parent.InverseTransformDirection(point - parent.position) : point;
            projectileObject.transform.forward = (Mathf.Abs(Vector3.SignedAngle(normal, v31, v3)) % 180f < 90 && Mathf.Abs(Vector3.SignedAngle(normal, v31, v3)) % 180f > 45) ? -normal : normal;
            transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
        }

        gameObject.GetComponent<Rigidbody>().isKinematic = true;

        // Inside an entity the model is hidden and the projectile follows the parent, keeping its
        // world pose; otherwise it is detached.
        if (stuckInEntity)
        {
            projectileObject.SetActive(false);
            transform.SetParent(parent, true);
        }
        else
        {
            transform.SetParent(null);
        }

        if (stick && !stuckInEntity)
        {
            StartCoroutine(FollowAttachPoint());
        }

        // Impact effects play only when a collision is passed, so the ground stick from
        // FixedUpdate plays none.
        if (coll != null)
        {
            Impact();
        }
    }

    static public ProjectileEntity Create(
    ProjectileEntity prefab, //what to
    Entity source, //from who
    Vector3 position, //positioned where
    Quaternion rotation, //facing what direction
    Vector3 velocity)
    {
        // Creates the instance at the given pose and sets up pool references before launching with
        // no homing target.
        ProjectileEntity newProj = Create(prefab, position, rotation); //actually instantiate the prefab
        EstablishPoolReferences(newProj.gameObject); //perform registry reassignments and ensure the ones that need to arr gone are gone

        newProj.Launch(source, velocity);

        return newProj;
    }

    public void OnApplicationQuit()
    {
        isQuitting = true;
    }

    public bool broken = false;
    public bool isQuitting = false;
}
