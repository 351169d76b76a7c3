/*
 * Launches entities upward while they stay in this trigger, scaling the push by their vertical
 * speed and bounceForce. A per-entity timestamp cache limits each entity to one bounce per
 * cooldown, and dead enemies touching the pad are entered into it. Helpers turn toward the
 * player's velocity, build an aim vector and measure progress along Z.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class BouncyPlatform : MonoBehaviour
{
    [Range(0, 100)]
    public float bounceForce;
    public Rigidbody rb;
    public Animator anim;
    public bool forwardBoost;

    public List<Entity> charsOnPad = new List<Entity>();

    [ReadOnly]
    public bool playerBouncing;

    [ReadOnly]
    public Transform target;

    [ReadOnly]
    public float targetDistance;

    [ReadOnly]
    public float playerTraveledDist;

    [ReadOnly]
    public Transform sponge;

    [ReadOnly]
    public Vector3 playerStartBouncePosition;

    /// <summary>
    /// The last bounce time per entity, read by CanBounce to enforce bounceCooldown.
    /// </summary>
    public Dictionary<Entity, float> bounceCache = new Dictionary<Entity, float>();

    public float tuning;
    public float max;

    public void OnTriggerStay(Collider other)
    {
        Enemy e = other.GetComponent<Enemy>();

        if (e != null)
        {
            if (e.dead)
            {
                // Recording a dead enemy starts its cooldown, so another CanBounce for the same
                // key within 1.5 s returns false.
                CanBounce(e, true);
            }
        }
        else
        {

        }

        Entity entity = other.GetComponent<Entity>();

        if (entity != null && CanBounce(entity, true))
        {
            BounceCharacter(entity);
        }
    }


    public virtual float bounceCooldown
    {
        get
        {
            return 1.5f;
        }
    }

    /// <summary>
    /// True when the entity has no entry or its last bounce is at least bounceCooldown old. For
    /// example, bounced at 10 s with a 1.5 s cooldown, it fails at 11 s and passes at 11.5 s. The
    /// timestamp is refreshed only on a pass with addEntryIfValid set.
    /// </summary>
    public virtual bool CanBounce(Entity e, bool addEntryIfValid = false)
    {
        float now = Time.time;
        if (bounceCache.ContainsKey(e))
        {
            if (bounceCache[e] <= (now - bounceCooldown))
            {
                if (addEntryIfValid)
                    EnterInBounceCache(e);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (addEntryIfValid)
                EnterInBounceCache(e);
            return true;
        }
    }

    public void EnterInBounceCache(Entity e)
    {
        bounceCache.TryAddOrChange(e, Time.time);
    }

    /// <summary>
    /// Defines how platform behaves when player bounces on it, base it define pretty much just what happeneds when entering
    /// </summary>
    public virtual void BounceCharacter(Entity entity)
    {
        Player p = entity.GetComponent<Player>();


        // Up speed change = min(20, |vertical speed|) × bounceForce × 1.25 for a gliding player,
        // else × 1. For example, falling at 12 with bounceForce 2 adds 24, or 30 while gliding.
        // VelocityChange ignores mass, and zero vertical speed gives no push.
        float upForceComputable = Mathf.Min(20f, Mathf.Abs(entity.rb.velocity.y)); //Hard cap of 20 force

        float forceMod = p != null? p.pState == Player.PlayerState.Glide? 1.25f : 1f : 1f;

        float force = upForceComputable * (bounceForce * forceMod);

        float upForce = force;

        entity.rb.AddForce(Vector3.up * upForce, ForceMode.VelocityChange);
        anim.Play("Bounce", 0, 0f);
        AudioManager.PlayOneShot("MushroomBounce", gameObject);
    }

    public void FaceTarget()
    {
        Player p = Player.instance;
        if (p == null)
            return;

        Vector3 aim = p.velocity;
        // LookRotation needs a non-zero direction, so a still player leaves the rotation
        // unchanged.
        if (aim.magnitude != 0f)
        {
            transform.rotation = Quaternion.LookRotation(aim);
        }
    }

    /// <summary>
    /// Returns zero with no player or while the player is still; otherwise x and y come from fixed
    /// constants. For example, with the player 10 above the source: vertical = min(62.5, 10) = 10,
    /// so y = min(20, 10) = 10. Angle = atan(10/5) ≈ 63.4 and time = (2.5 − √5.25) / 63.4 ≈ 0.0033,
    /// so x ≈ 0.016. z keeps the normalized velocity.
    /// </summary>
    public Vector3 GetAimVector(Transform source)
    {
        Player p = Player.instance;
        if (p == null)
            return Vector3.zero;

        Vector3 aim = p.velocity;
        if(aim.magnitude != 0f)
        {
            aim.Normalize();
            //Bouncing
            float bounceForce = 50f;
            float horizontalForce = 5f;
            float maxVerticalForce = 20f;

            float neededBounceHeight = p.transform.position.y - source.position.y;

            float maxVertical = (bounceForce * bounceForce) / (2f * 20f);
            float targettableVertical = Mathf.Min(maxVertical, neededBounceHeight);
            float finalVertical = Mathf.Min(maxVerticalForce, targettableVertical);
            float approachAngle = Mathf.Atan(targettableVertical / horizontalForce) * 180f / Mathf.PI;
            float time = ((bounceForce / 20f) - Mathf.Sqrt(Mathf.Max(0f, ((bounceForce * bounceForce) - 2f * 20f * targettableVertical) / (20f * 20f)))) / approachAngle;
            float horizontal = time * horizontalForce;
            aim.x = horizontal;
            aim.y = finalVertical;

            return aim;
        } else
        {
            return Vector3.zero;
        }
    }

    public void FinishAimedBounce()
    {
        Player p = Player.instance;
        if (p == null)
            return;
    }

    /// <summary>
    /// Measured along Z only: the player from where its bounce started, and the target from this
    /// platform.
    /// </summary>
    public float DistanceTraveled()
    {
        return Player.instance.transform.position.Z() - playerStartBouncePosition.Z();
    }

    public float TargetDistance()
    {
        return target.position.Z() - transform.position.Z();
    }
}
