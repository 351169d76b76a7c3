//A hit that carries how hard it landed
public class HitEventWithMagnitude : HitEvent
{
    public float magnitude;
}
