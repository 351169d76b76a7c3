public partial class StartScreen
{
    public bool IsInGame => GameManager.instance != null && GameManager.instance.gamePhase != GameManager.GamePhase.Title;
}
