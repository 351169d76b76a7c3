using UnityEngine;

// The ground material a surface gives the footsteps
public class SurfaceSource : MonoBehaviour
{
    public int matIndex;
}
