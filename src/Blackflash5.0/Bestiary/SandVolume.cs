using UnityEngine;

// A bed of sand; the deeper it is (0 to 1) the slower what burrows through it moves
public class SandVolume : MonoBehaviour
{
    [Range(0f, 1f)] public float deepAmount;
}
