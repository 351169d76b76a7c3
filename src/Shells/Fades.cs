using UnityEngine;

//Shrinks its object away over time (shell debris)
public class Fades : MonoBehaviour
{
    public float time = 15f;
    float t;
    Vector3 startScale;

    void Start()
    {
        startScale = transform.localScale;
    }

    void Update()
    {
        t += Time.deltaTime;
        transform.localScale = startScale * Mathf.Clamp01(1f - t / time);
    }
}
