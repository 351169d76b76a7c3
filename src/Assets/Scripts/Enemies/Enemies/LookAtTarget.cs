using UnityEngine;

// Turns its enemy on the Y axis towards its aggro target while enabled
public class LookAtTarget : MonoBehaviour
{
    public float turnSpeed = 10f;
    public Enemy enemy;

    public void Awake() { if (enemy == null) enemy = GetComponentInParent<Enemy>(); }

    public void Update()
    {
        if (enemy == null || enemy.aggroTarget == null) return;
        Vector3 to = Vector3.ProjectOnPlane(enemy.aggroTarget.transform.position - transform.position, Vector3.up);
        if (to != Vector3.zero) transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(to), turnSpeed * Time.deltaTime);
    }
}
