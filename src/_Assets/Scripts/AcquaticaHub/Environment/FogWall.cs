/*
 * Grows and shrinks a wall along its local Y axis between zero and its starting scale. Update
 * moves extrusion toward 1 while extruding is on and allowed, otherwise toward 0, at extrudeSpeed
 * per second, so speed 10 takes 0.1 seconds. Colliders switch with the start and stop calls, not
 * with the scale.
 */
using UnityEngine;

public class FogWall : MonoBehaviour
{
    public bool canExtrude;
    public bool extruding;
    public float extrudeSpeed = 10f;
    public float extrusion;
    public Vector3 fullScale;

    // Start is called before the first frame update
    public void Start()
    {
        fullScale = transform.localScale;
        SetExtrusion(extruding ? 1f : 0f);
    }

    // Update is called once per frame
    public void Update()
    {
        float target = extruding && canExtrude ? 1f : 0f;
        if (extrusion != target)
            SetExtrusion(Mathf.MoveTowards(extrusion, target, extrudeSpeed * Time.deltaTime));
    }

    public void StartExtrude(float speed)
    {
        // Ignored when extruding is not allowed, leaving speed and colliders unchanged.
        if (!canExtrude)
            return;
        extrudeSpeed = speed;
        extruding = true;
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
            c.enabled = true;
    }

    public void StopExtrude()
    {
        extruding = false;
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
            c.enabled = false;
    }

    public void SetExtrusion(float amount)
    {
        extrusion = amount;
        transform.localScale = new Vector3(fullScale.x, fullScale.y * amount, fullScale.z);
    }
}
