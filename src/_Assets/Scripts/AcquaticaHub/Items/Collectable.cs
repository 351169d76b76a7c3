/*
 * Pickups register themselves in a shared list, fly toward the player once in range, and are
 * collected on reaching the player. Update tests canZoop each frame. TestZoop then either starts
 * zooping, after which velocity is aimed at the player center every frame, or runs the OnCollect
 * hook and destroys the object when the player is within collectRadius.
 */
using NaughtyAttributes;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public static Collectable GetCollectableByName(string collectableName)
    {
        // The null test skips entries whose objects were destroyed by collecting.
        return Collectables.collectables.Find(c => c != null && c.name == collectableName)?.GetComponent<Collectable>();
    }

    //A collectable's custom action: it is held as a hammer
    public class EquipHammer : ScriptableObject { }

    public Rigidbody _rb;
    public Rigidbody rb
    {
        get
        {
            if (_rb == null)
            {
                _rb = GetComponentInChildren<Rigidbody>();
            }
            return _rb;
        }
        set
        {
            _rb = value;
        }
    }
    public bool zooping;
    public bool zoopAutomatically = true;
    [HideIf("zoopAutomatically")]
    public float zoopRadius = 2;
    public float collectRadius = 0.5f;
    public float speed = 10;
    public float zoopDelay = 0;
    public float lastEnabled;

    public void OnEnable()
    {
        lastEnabled = Time.time;
    }

    public void Awake()
    {
        Collectables.collectables.Add(gameObject);
    }

    public void Update()
    {
        if (Player.instance != null && canZoop)
        {
            TestZoop();
        }
        if (zooping && rb != null)
        {
            rb.velocity = speed * (Player.instance.Center - transform.position).normalized;
        }
    }

    public virtual bool canZoop
    {
        get
        {
            // Example: with playerHeight 2, automatic zooping begins within 1 unit vertically of
            // the player center. zoopRadius still counts even while hidden, and both cases wait
            // zoopDelay seconds after enable.
            return ((zoopAutomatically && Mathf.Abs(transform.position.y - Player.instance.Center.y) * 2 <= Player.instance.playerHeight) || Vector3.Distance(Player.instance.Center, transform.position) <= zoopRadius) && (Time.time - lastEnabled >= zoopDelay);
        }
    }

    public void TestZoop()
    {
        if (Vector3.Distance(Player.position, transform.position) >= collectRadius)
        {
            StartZoop();
        }
        else
        {
            Collect();
        }
    }

    public virtual void StartZoop()
    {
        zooping = true;

    }

    public virtual void OnCollect()
    {

    }

    public void Collect()
    {
        OnCollect();
        GameObject.Destroy(gameObject);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, zoopRadius);
    }
}
