using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.Events;

//Runs a boss along a spline (the rocket fights); the fight's current one is reached statically
public class AISplineController : MonoBehaviour
{
    public static AISplineController spline;
    public static UnityEvent m_Calls = new UnityEvent();
    public SplineFollower follower;
    public GameObject persistentSpline;

    public static void Activate()
    {
        if (spline == null) return;
        spline.follower.SetPercent(0);
        spline.follower.follow = true;
    }

    public static void TogglePersistentSpline(bool on)
    {
        if (spline != null && spline.persistentSpline != null) spline.persistentSpline.SetActive(on);
    }
}
