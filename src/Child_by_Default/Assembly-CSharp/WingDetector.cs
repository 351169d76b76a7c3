using UnityEngine;

// marks a wing rig
public class WingDetector : MonoBehaviour
{
}
