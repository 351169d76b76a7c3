public partial class BoxCrab
{
    /// <summary>
    /// Swaps the rush effect for the duckies effect, then breaks off the AI.
    /// </summary>
    public void Bonk()
    {
        this.duckies.Play();
        this.rushFX.Stop();
        this.BreakAI();
    }
}
