// Stand-in for the CameraShake library (CameraShake.CameraShaker, CameraShake.Displacement); the game's copy holds only its interfaces.
using UnityEngine;

namespace CameraShake
{
    public struct Displacement
    {
    }

    public class CameraShaker : MonoBehaviour { }
}
