using System.Collections;
using UnityEngine;

// Tilts the floor it sits on: TiltRoutine turns it to an angle about its x axis over a time.
public class FloorTilter : MonoBehaviour
{
    public static FloorTilter singleton;

    public void Awake()
    {
        singleton = this;
    }

    public IEnumerator TiltRoutine(float angle, float time)
    {
        Quaternion from = transform.localRotation, to = Quaternion.Euler(angle, 0, 0);
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.localRotation = Quaternion.Slerp(from, to, t / time);
            yield return null;
        }
        transform.localRotation = to;
    }
}
