using UnityEngine;

// Counts down while the player keeps to a course; it is over 100 while the player is not on a new course.
public class FlowerController : MonoBehaviour
{
    public static FlowerController _instance;

    public float discoverCountdown;

    public void Awake()
    {
        _instance = this;
    }

    public void Update()
    {
        discoverCountdown = Mathf.Max(0f, discoverCountdown - Time.deltaTime);
    }
}
