/*
 * Each physics step, sets the ring scale and the ground material's size from one value. In play
 * mode the object destroys itself after three seconds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundShockwave : MonoBehaviour
{
    public Transform ringsTF;
    public MeshRenderer groundMR;
    public float ringSize;

    public void Start()
    {
        if (Application.isPlaying)
            Destroy(gameObject, 3f);
    }

    public void FixedUpdate()
    {
        ringsTF.localScale = new Vector3(ringSize, 1f, ringSize);
        groundMR.material.SetFloat("_Size", ringSize * 5f);
    }
}
