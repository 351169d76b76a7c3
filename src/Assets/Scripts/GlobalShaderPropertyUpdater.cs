/*
 * Pushes a named float to all shaders every frame, including in the editor.
 */
using UnityEngine;

[ExecuteAlways]
public class GlobalShaderPropertyUpdater : MonoBehaviour
{
    public string id;
    public float var;

    public void Update()
    {
        Shader.SetGlobalFloat(id, var);
    }
}
