/*
 * Pickup that, once interacted, waits delayBeforeZoop and then on each physics step pushes itself
 * toward the player. While pushing, it spins about Z with gravity off. On touching the player in
 * that state, it heals by umamiRechargeTier and destroys itself. Initialize interacts on its own
 * when already interacted or when the player's umami is near full.
 */
using NaughtyAttributes;
using UnityEngine;

public class ChumInteractable : MonoBehaviour
{
    public Rigidbody rb;
    public int umamiRechargeTier = 0;
    public float delayBeforeZoop = 0.25f;
    public float zoopForce = 1f;
    public float zoopRotateSpeed = 100f;
    public float timeStarted;

    public bool interacted;

    public void OnEnable()
    {
        Initialize();
    }

    public void Awake()
    {
        Initialize();
    }

    public void Start()
    {
        Initialize();
    }

    public void FixedUpdate()
    {
        if (interacted)
        {
            if(Time.time >= timeStarted + delayBeforeZoop)
            {
                rb.AddForce((-transform.position + Player.instance.transform.position).normalized * zoopForce);
                rb.angularVelocity = new Vector3(0, 0, zoopRotateSpeed);
                rb.useGravity = false;
            }
        }
    }

    public void Initialize()
    {
        // A far-future sentinel, so FixedUpdate's delay check cannot pass until Interact stores
        // the real start time.
        timeStarted = 1000000000000;

        // Counts reserved umami too. With maxUmami 10 the threshold is (int)9.99, which is 9, so 9
        // or more triggers.
        if (interacted || (Player.instance != null && Player.instance.umamiMeter.umami + Player.instance.umamiMeter.reservedUmami >= (int)(Player.instance.umamiMeter.maxUmami * 0.999f)))
        {
            Interact();
            return;
        }
    }

    public void Interact()
    {
        interacted = true;
		timeStarted = Time.time;

    }
	public void OnDestroy()
	{
        print("DESTROYED");
	}

	public void OnTriggerEnter(Collider other)
	{
		if (interacted && other.GetComponentInParent<Player>())
		{
            Player.instance.Heal(umamiRechargeTier);
            Destroy(gameObject);
        }
	}
}
