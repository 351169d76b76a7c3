using UnityEngine;

// The floating buoy that carries a dropped grapple point
public class FriendlyGrapplePointFloater : MonoBehaviour
{
}
