/*
 * SendEveryoneFlying launches and kills each entity in peopleToSendFlying, using values from a
 * System.Random seeded with seed, so the same seed and list give the same launch. LoadUnfathom
 * triggers a SpokeToDuchessOnTrigger if one exists, then moves to the first target's cutscene
 * scene.
 */
using UnityEngine;
using NaughtyAttributes;

public class RolandDeathHelper : MonoBehaviour
{

    public Entity[] peopleToSendFlying;

    public Vector3 minForce;
    public Vector3 maxForce;

    public Vector3 minRotation;
    public Vector3 maxRotation;


    public int seed;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SendEveryoneFlying()
    {
        // Each NextDouble call below advances the sequence, so reordering the calls changes the
        // results for the same seed.
        var rng = new System.Random(seed);

        foreach(var e in peopleToSendFlying)
        {
            var rb = e.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = Vector3.zero;
                // Y is lerped in world space, while x and z are in the entity's local space, with
                // a second local z push added. Example: minForce.y 2, maxForce.y 6 and a draw of
                // 0.5 give 4. VelocityChange ignores mass, and the force is applied 0.25 to 0.5
                // units above the entity.
                rb.AddForceAtPosition(
                    new Vector3(0, Mathf.Lerp(minForce.y, maxForce.y, (float)rng.NextDouble()), 0) +
                    e.transform.TransformDirection(new Vector3(Mathf.Lerp(minForce.x, maxForce.x, (float)rng.NextDouble()), 0, Mathf.Lerp(minForce.z, maxForce.z, (float)rng.NextDouble()))) +
                    e.transform.TransformDirection(new Vector3(0, 0, Mathf.Lerp(minForce.z, maxForce.z, (float)rng.NextDouble()))),
                    e.transform.position + new Vector3(0, 0.25f + 0.25f * (float)rng.NextDouble(), 0), ForceMode.VelocityChange);

                rb.angularVelocity = Vector3.zero;
                rb.AddTorque(new Vector3(Mathf.Lerp(minRotation.x, maxRotation.x, (float)rng.NextDouble()), Mathf.Lerp(minRotation.y, maxRotation.y, (float)rng.NextDouble()), Mathf.Lerp(minRotation.z, maxRotation.z, (float)rng.NextDouble())), ForceMode.Impulse);
            }

            // Runs even when the entity has no Rigidbody.
            e.Die();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LoadUnfathom()
    {
        SpokeToDuchessOnTrigger temp = FindObjectOfType<SpokeToDuchessOnTrigger>();
        if (temp != null)
        {
            temp.Trigger();
        }

        // targets must hold at least one entry.
        SceneLinker.Instance.TransitionToCutsceneScene(SceneLinker.Instance.targets[0].cutsceneName);
    }
}
