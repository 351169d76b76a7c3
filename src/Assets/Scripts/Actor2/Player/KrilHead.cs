using UnityEngine;

// Kril's head: the spot Kril lies at and its head, the state Kril is in, the spores it discharges, and the state it is held in for stateTimer seconds.
public class KrilHead : MonoBehaviour
{
    public enum KRIL_STATE { IDLE, FART, DEAD, RESPAWN, GOOGLY }

    // Kril took a hit that would have killed it
    public static bool LethalHit;

    public Transform krilSpot, krilHead;
    public KRIL_STATE krilState;
    public ProjectileEntity sporeDischarge;
    public float stateTimer;
    public GooglyGlassState state;

    public void Update()
    {
        if (state == null)
        {
            return;
        }
        stateTimer -= Time.deltaTime;
        if (stateTimer <= 0)
        {
            state.Exit(this);
            state = null;
        }
    }

    public void SetState(GooglyGlassState newState)
    {
        state = newState;
        state.Enter(this);
    }
}
