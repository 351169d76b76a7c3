// The performance readout's parts the player has turned on (a skill shows them): the HUD's frame rate and the time.
public static class Performance
{
    public class Toggle
    {
        public readonly string key;
        public bool visible;
        public Toggle(string key) { this.key = key; }

        public void Set(bool value)
        {
            visible = value;
            CrabFile.current.SetBool(key, value);
        }
    }

    public static readonly Toggle p_HUDVisible = new Toggle("performanceHUDVisible");
    public static readonly Toggle p_TimeVisible = new Toggle("performanceTimeVisible");
}
