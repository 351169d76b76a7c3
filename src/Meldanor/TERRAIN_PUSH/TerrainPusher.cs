/*
 * Rigidbody component that moves itself out along its up axis while its trigger overlaps
 * non-trigger colliders outside the character layer. Each physics step it snaps very small
 * velocities to zero and linecasts along its local down axis against level geometry, caching any
 * hit; trigger stays repeat that cast at twice the length and start a push routine. The routine
 * gives a small upward nudge when the body is nearly still and faces the cached normal (or has no
 * hit yet), and otherwise sets its velocity to pushVelocity along up. OnDestroy sets destroyed,
 * which stops further pushes.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class TerrainPusher : MonoBehaviour
{
    public float pushVelocity = 5;
    public float pusherRadius = 5.0f;

    public bool debug;

    public bool pushing;
    [ReadOnly][SerializeField] [Required]
    public Rigidbody rb;
    public RaycastHit hitInfo;

    public bool destroyed;
    
    [Button("Assign Rigidbody")]
    public void AssignRB()
    {
        if (TryGetComponent(out rb))
        {
            return;
        }
        else
        {
            rb = gameObject.AddComponent<Rigidbody>();
            return;
        }
    }

    public void Awake()
    {
        if (rb == null)
            rb = GetComponent<Rigidbody>();
    }

    public void FixedUpdate()
    {
        if (debug)
        {
            Debug.DrawRay(transform.position, Vector3.up, Color.yellow, pusherRadius);
            Debug.DrawRay(transform.position, -transform.up, Color.red, pusherRadius);
        }
        
        if (destroyed)
            return;
        // Slow drift at or below 0.15 becomes zero, so the routine's 0.1 stillness test can pass.
        if (rb.linearVelocity.magnitude <= .15f)
            rb.linearVelocity = Vector3.zero;

        if (Physics.Linecast(transform.position, transform.position - transform.up * pusherRadius, out RaycastHit hitInfo, Layers.Level, QueryTriggerInteraction.Ignore))
        {
            this.hitInfo = hitInfo;
            Debug.DrawLine(transform.position, hitInfo.point, Color.magenta);
        }
        
    }
    public void OnTriggerStay(Collider coll)
    {
        if (destroyed || coll.isTrigger || coll.gameObject.layer == Layers.CHARACTER)
            return;

        if (debug)
        {
            Debug.DrawLine(transform.position, coll.ClosestPoint(transform.position), Color.blue);
        }
        
        
        
        if (Physics.Linecast(transform.position, transform.position - transform.up * pusherRadius * 2, out RaycastHit hitInfo, Layers.Level, QueryTriggerInteraction.Ignore))
        {
            this.hitInfo = hitInfo;
            Debug.DrawLine(transform.position, hitInfo.point, Color.blue);
        }

        StartCoroutine(TryPushRoutine());
        

    }

    public void OnDestroy()
    {
        destroyed = true;
    }
    
    public IEnumerator TryPushRoutine()
    {
        if (rb != null && destroyed == false)
        {
            // A dot product of 0.7 or more keeps forward within about 45 degrees of the normal;
            // the normal is zero until a linecast first hits, and a later miss leaves the old hit
            // in place.
            if ((Vector3.Dot(transform.forward, hitInfo.normal) >= 0.7f || hitInfo.normal == Vector3.zero) && rb.linearVelocity.magnitude <= .1f)
            {
                pushing = true;
                rb.AddForce(transform.up * .15f, ForceMode.VelocityChange);
                yield break;
            }

            rb.linearVelocity = transform.up * pushVelocity;
            pushing = true;
        }
    }
}
