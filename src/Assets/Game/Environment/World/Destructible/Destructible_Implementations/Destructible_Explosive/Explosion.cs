/*
 * A short-lived explosion hit that starts with its hitbox collider and view turned off. It goes
 * off once the player is within 40 units, or at once when there is no player. After going off,
 * Update counts down, turns the collider off for the final timeToDisable seconds, and then
 * destroys the object. Create places a prefab copy and sets its source and size, while
 * CreateDisabled only instantiates it.
 */
using UnityEngine;
using System;
using Dreamteck.Splines;
using Rewired;

public class Explosion : Entity
{
    public Entity source;
    public Hitbox _hitbox;
    public float timeToDestroy = 0.25f;
    public float timeToDisable = 0.1f;
    public float currentTimeToDestroy;
    public GameObject particleToSpawn = null;
    public string sound = "event:/SFX/Abilities/Stargun/Explosion";
    public float shake;

    public bool activated;
    public bool pooled;
    public Vector3 defaultSize;
    public Collider col;
    /// <summary>
    /// Lazily fetches the hitbox, including ones on inactive children, and caches it on first
    /// access.
    /// </summary>
    public Hitbox hitbox => _hitbox ? _hitbox : _hitbox = GetComponentInChildren<Hitbox>(true);

    public float size = 1;

    public override bool isRangedAttackEntity => true;

	public override void Awake()
	{
        _hitbox = GetComponentInChildren<Hitbox>(true);
        _view = GetComponentInChildren<EntityView>(true);
        _hitbox.ForceInitHitbox(this);
        col = GetComponentInChildren<Collider>();
        defaultSize = transform.localScale;
        // A StaticHitbox gets linked to this explosion, and a collider is switched off until
        // Activate.
        InitPart(_hitbox);
        InitPart(col);

        if (transform == transform.root && transform.parent != null)
        {
            pooled = true;
            Deactivate();
        }
        else
        {
            if (Player.instance)
            {
                Vector3 distFromPlayer = Player.instance.Center - transform.position;
                float dist = distFromPlayer.magnitude;
                // Range gate: beyond 40 units the explosion stays dormant, and Update keeps
                // polling the distance.
                if (dist < 40)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
            else Activate();
        }
	}

    public override Entity sourceEntity => source;
    public override TEAM team { get { return TEAM.Player; } }

	public override void OnEnable()
	{
        base.OnEnable();
        // With the defaults this is 0.25 + 0.1 = 0.35 s of life. The collider turns off when 0.1 s
        // remains, so it hits for 0.25 s.
        currentTimeToDestroy = timeToDestroy + timeToDisable;
        transform.localScale = defaultSize * 1f;
        col.enabled = false;
        _view.SetVisible(false);
    }

	public override void OnDisable()
    {
       base.OnDisable();
    }

    public void Activate()
    {
        // Returns early once activated, so repeated in-range checks from Update don't replay the
        // sound, shake or particles.
        if (activated || pooled) return;
        activated = true;
        // The integer overload gives a random yaw from 0 to 359 degrees.
        transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
        transform.localScale = defaultSize * size;
        col.enabled = true;
        _view.SetVisible(true);
        if(sound != null && sound != "") AudioManager.PlayOneShot(sound, gameObject);
        // The camera shakes at half the configured strength, centred on the explosion.
        if (shake > 0) CameraController.Shake(shake * 0.5f, transform.position, 0);
        // The particle is parented to the explosion, so it is destroyed along with it.
        if(particleToSpawn) Instantiate(particleToSpawn,transform.position,transform.rotation,transform);
    }

    // A part (hitbox, collider) belongs to the explosion and stays off until it goes off
    public void InitPart(Component part)
    {
        if (part is StaticHitbox h) h.LinkEntity(this);
        if (part is Collider c) c.enabled = false;
    }

    public void Deactivate()
    {
        activated = false;
        col.enabled = false;
        _view.SetVisible(false);
    }
    
	public void Update()
	{
        // The countdown runs only after activation. Until then the else branch re-checks player
        // distance every frame.
        if (!pooled && activated)
        {
            currentTimeToDestroy -= Time.deltaTime;

            if (currentTimeToDestroy <= timeToDisable)
            {
                col.enabled = false;
            }

            if (currentTimeToDestroy <= 0)
            {
                Destroy(gameObject);
            }
        }
        else if(!pooled){
            if (Player.instance)
            {
                Vector3 distFromPlayer = Player.instance.Center - transform.position;
                float dist = distFromPlayer.magnitude;
                if (dist < 40)
                {
                    Activate();
                }
                else Deactivate();
            }
            else Activate();
        }
    }
	
	public static Explosion Create(GameObject prefab, Entity source, Vector3 position, float size = 1)
	{
		GameObject g = Instantiate(prefab, position, Quaternion.identity);
		Explosion b = g.GetComponent<Explosion>();
		b.source = source;
		b.size = size;
		// Awake runs inside Instantiate and may already have activated at size 1, so the scale is
		// reapplied here with the requested size.
		if (b.activated) g.transform.localScale = b.defaultSize * size;
		return b;
	}

	/// <summary>
	/// Sets no position, source or size, and Awake's activation logic still runs during
	/// Instantiate.
	/// </summary>
	public static Explosion CreateDisabled(GameObject prefab)
    {
		GameObject g = Instantiate(prefab);
		Explosion b = g.GetComponent<Explosion>();
		return b;
	}
}
