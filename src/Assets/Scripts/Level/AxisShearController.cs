using UnityEngine;

// Shears a renderer's material along its axis: a lean while hidden, a bob back and forth while shown.
public class AxisShearController : MonoBehaviour
{
    public bool autoFindRelevantValues = true, hidden;
    public float hideAxisShear, bobAxisShear, bobSpeed = 2f;
    public Renderer rend;

    public void Start()
    {
        if (rend == null) rend = GetComponentInChildren<Renderer>();
        if (autoFindRelevantValues && rend != null && rend.sharedMaterial != null && rend.sharedMaterial.HasProperty("_AxisShear"))
            bobAxisShear = rend.sharedMaterial.GetFloat("_AxisShear");
    }

    public void Update()
    {
        if (rend != null) rend.material.SetFloat("_AxisShear", hidden ? hideAxisShear : bobAxisShear * Mathf.Sin(Time.time * bobSpeed));
    }
}
