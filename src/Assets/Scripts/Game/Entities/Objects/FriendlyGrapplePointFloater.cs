using UnityEngine;

// the floating buoy that carries a dropped grapple point
public class FriendlyGrapplePointFloater : MonoBehaviour
{
}
