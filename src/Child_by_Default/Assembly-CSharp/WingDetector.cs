using UnityEngine;

// Marks a wing rig
public class WingDetector : MonoBehaviour
{
}
