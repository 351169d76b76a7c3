/*
 * A thrown pill: Start picks one of its materials at random, then Init sets direction, speed,
 * range and owner, and Shoot places the pill and gives it velocity, so Init must come first. Each
 * physics step Tick holds the horizontal speed and leaves vertical velocity to physics until the
 * pill is maxRange from its start. It then halts and blinks before Explode, which spawns the
 * explosion matching its colour and destroys the pill. Touching another entity first deals damage
 * through the hitbox and explodes at once.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using static Settings;
using UnityEngine;

public class PillProjectileEntity : ProjectileEntity
{
    public Explosion[] pillExplosion;
    public float initialWaitTime = 3.0f;
    [HideInInspector] public int randomColor;
    public Material[] mats;
    public MeshRenderer mr;
    public bool stopped;
    [System.Serializable] public class ShootParams { public Transform Transform; }
    public ShootParams shootParams = new ShootParams();
    public int damage;
    public Material materialFlashMat;
    public GameObject deathVFX;
    public bool onEnemy;
    public float speed;
    Vector3 direction;

    /// <summary>
    /// A pill flagged onEnemy reports the Enemy team whatever the base team is.
    /// </summary>
    public override TEAM team { get { return onEnemy ? TEAM.Enemy : base.team; } }

    public override void Start()
    {
        randomColor = Random.Range(0, mats.Length);
        if (mr && mats.Length > 0) mr.material = mats[randomColor];
    }

    //Flies along its direction at a speed and for a distance drawn from the ranges; spawner's entity is its owner
    public void Init(Vector3 direction, Vector2 speedRange, Vector2 distanceRange, GameObject spawner)
    {
        this.direction = direction.normalized;
        speed = Random.Range(speedRange.x, speedRange.y);
        maxRange = Random.Range(distanceRange.x, distanceRange.y);
        // Both source and owner become the nearest Entity on or above the spawner.
        source = bulletOwner = spawner.GetComponentInParent<Entity>();
        stopped = false;
    }

    public void Shoot(ShootParams p)
    {
        if (p.Transform) transform.SetPositionAndRotation(p.Transform.position, p.Transform.rotation);
        startingPosition = transform.position;
        timeLaunched = Time.fixedTime;
        body.velocity = direction * speed;
    }

    public override void FixedUpdate()
    {
        if (!stopped) Tick();
    }

    public IEnumerator ExplodeRoutine()
    {
        // Steps of 0.2 s run until initialWaitTime; with 3 seconds that is about 15 steps, and the
        // even steps (0, 0.4, 0.8…) show the flash material.
        for (float t = 0f; t < initialWaitTime; t += 0.2f)
        {
            mr.material = (int)(t / 0.2f) % 2 == 0 ? materialFlashMat : mats[randomColor];
            yield return new WaitForSeconds(0.2f);
        }
        Explode();
    }

    //Keeps the pill flying until it has gone its distance, then it lies there and blinks before it blows
    public void Tick()
    {
        // Only x and z are forced, so the pill can still fall or bounce while flying.
        body.velocity = new Vector3(direction.x * speed, body.velocity.y, direction.z * speed);
        if (Vector3.Distance(transform.position, startingPosition) < maxRange) return;
        stopped = true;
        body.velocity = Vector3.zero;
        StartCoroutine(ExplodeRoutine());
    }

    public override void Explode()
    {
        // Collision and the blink routine can both reach Explode; the flag keeps it to one
        // explosion.
        if (broken) return;
        broken = true;
        if (pillExplosion.Length > 0)
        {
            // The modulo lets there be fewer explosions than materials: colour 3 with 2 explosions
            // picks index 1.
            Explosion ex = Instantiate(pillExplosion[randomColor % pillExplosion.Length], transform.position, Quaternion.identity);
            ex.source = bulletOwner;
            ex.gameObject.SetActive(true);
        }
        if (deathVFX)
        {
            // Unparenting keeps the effect alive after the pill is destroyed below.
            deathVFX.transform.SetParent(null);
            deathVFX.SetActive(true);
            EstablishPoolReferences(deathVFX, 5);
        }
        Destroy(gameObject);
    }

    public override void OnCollisionEnter(Collision coll)
    {
        Entity e = coll.collider.GetComponentInParent<Entity>();
        // Non-entity colliders such as the ground and the owner itself are ignored, so the pill
        // keeps flying or lying there.
        if (!e || e == bulletOwner) return;
        if (hitbox)
        {
            hitbox.damage = damage;
            hitbox.ForceTriggerEnterEvent(coll.collider);
        }
        Explode();
    }
}
