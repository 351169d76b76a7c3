public partial class StartScreen
{
    /// <summary>
    /// True only when a game manager exists and its phase is not Title.
    /// </summary>
    public bool IsInGame
    {
        get
        {
            return GameManager.instance != null && GameManager.instance.gamePhase != GameManager.GamePhase.Title;
        }
    }
}
