// Kril dazed behind googly glass after waking up a second time, until its state timer runs out.
public class GooglyGlassState
{
    public void Enter(KrilHead kril)
    {
        kril.krilState = KrilHead.KRIL_STATE.GOOGLY;
    }

    public void Exit(KrilHead kril)
    {
        kril.krilState = KrilHead.KRIL_STATE.IDLE;
    }
}
