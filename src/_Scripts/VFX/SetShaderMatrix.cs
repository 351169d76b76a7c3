using UnityEngine;

[ExecuteInEditMode]
public class SetShaderMatrix : MonoBehaviour
{
    public MeshRenderer mr;
    public Transform directionTransform;

    // Use this for initialization
    public void Start()
    {
        mr = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    public void Update()
    {
        UpdateMatrix();
    }

    public void UpdateMatrix()
    {
        // Writes to the shared material, so every renderer using it gets this matrix.
        mr.sharedMaterial.SetMatrix("_GameObjMatrix", directionTransform.localToWorldMatrix);
    }
}
