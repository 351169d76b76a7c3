using UnityEngine;


//need to set the capsuleRadius of some characters, but doing it in Awake() doesn't work, so set it after a couple frames
public class SetCapsuleRadius : MonoBehaviour
{
    public int setAfterFrames = 2;
    public float newRadius;

    public int tick;
    public CapsuleCollider capsule;

    public void Awake()
    {
        capsule = GetComponent<CapsuleCollider>();
        tick = setAfterFrames;
    }
    public void FixedUpdate()
    {
        if (tick > 0)
        {
            tick -= 1;
            // Counts fixed steps: with 2 the radius is set on the second FixedUpdate, and 0 or
            // less never sets it.
            if (tick == 0)
            {
                capsule.radius = newRadius;
            }
        }
    }
}
