using UnityEngine;

// Sways a floating piece around its place: bob.strength is how far, bob.speed how fast.
public class MegaBob : MonoBehaviour
{
    [System.Serializable]
    public class Bob
    {
        public float strength = 0.1f, speed = 2f;
    }

    public Bob bob = new Bob();
    Vector3 start;

    public void Awake()
    {
        start = transform.localPosition;
    }

    public void Update()
    {
        transform.localPosition = start + new Vector3(Mathf.Sin(Time.time * bob.speed), Mathf.Cos(Time.time * bob.speed * 0.7f), 0f) * bob.strength;
    }
}
