// The player held bound (in a cutscene's grip) until released; duration is its length, 0 for as long as the cutscene holds it.
public class BindState
{
    public float duration;

    public BindState(float duration)
    {
        this.duration = duration;
    }
}
