using UnityEngine;

// Floats its object up and down on the water by bobStrength; oldBobStrength is the strength it was placed with.
public class Buoyancy : MonoBehaviour
{
    public float bobStrength = 0.25f, oldBobStrength, bobSpeed = 1f;
    Vector3 start;

    public void Awake()
    {
        start = transform.localPosition;
        oldBobStrength = bobStrength;
    }

    public void Update()
    {
        transform.localPosition = start + Vector3.up * Mathf.Sin(Time.time * bobSpeed) * bobStrength;
    }
}
