// Menu state kept for the whole session.
public static class GameDataStorage {
    public static bool playTestMode;
    public static int debugMode;
    // The pause menu is showing a tutorial prompt: it stays open until the prompt is done.
    public static bool tutorialPromptOpen;
}
