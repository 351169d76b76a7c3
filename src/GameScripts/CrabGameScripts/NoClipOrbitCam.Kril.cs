using System.Collections;
using UnityEngine;

public partial class NoClipOrbitCam
{
    // What Kril does while the noclip camera flies: held at a point, following the camera's attention, or left behind
    public enum KrilMode
    {
        Off,
        SetToPoint,
        Attention
    }

    public KrilMode krilMode = KrilMode.Off;
    public float curKrilMult = 1f;

    public IEnumerator LerpDist(float from, float to, float time)
    {
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            dist = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        dist = to;
    }

    public Vector3 ProjectDirectionOnPlane(Vector3 direction, Vector3 normal)
    {
        return (direction - normal * Vector3.Dot(direction, normal)).normalized;
    }
}
