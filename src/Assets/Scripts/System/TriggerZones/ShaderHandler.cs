using UnityEngine;

// The shader effects a cutscene puts on the player: its renderers get their own materials, its attractor pulls the player.
public class ShaderHandler : MonoBehaviour
{
    public PlayerAttractor playerAttractor;

    public void InitShaders()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.material = new Material(r.sharedMaterial);
        }
    }
}
