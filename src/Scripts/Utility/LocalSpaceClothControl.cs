/*
 * Every frame, pushes the cloth along the main camera's forward direction in X and Z with a
 * constant downward pull of -4, and adds a small random jitter.
 */
using UnityEngine;

public class LocalSpaceClothControl : MonoBehaviour
{
    public Vector3 externalAcceleration;
    public Vector3 randomAcceleration;
    public Cloth cloth;

    public void Update()
    {
        externalAcceleration = Camera.main.transform.rotation * Vector3.forward;
        
        cloth.externalAcceleration = new Vector3(externalAcceleration.x, -4f, externalAcceleration.z);

        // Each axis samples a new insideUnitSphere point with components between -1 and 1, so the
        // result (c - 0.5) * 0.3 ranges from -0.45 to 0.15.
        randomAcceleration = new Vector3((Random.insideUnitSphere.x - 0.5f) * 0.3f,
            (Random.insideUnitSphere.y - 0.5f) * 0.3f, (Random.insideUnitSphere.z - 0.5f) * 0.3f);
        cloth.randomAcceleration = randomAcceleration;
    }
}
