using UnityEngine;

// A sparring round against Topoda; the real Topoda steps aside while its sparring double fights
public class TopodaSpar : MonoBehaviour
{
    public Topoda topoda;
}
