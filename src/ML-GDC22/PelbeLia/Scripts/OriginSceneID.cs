using UnityEngine.SceneManagement;

// The scene the game session started in
public static class OriginSceneID
{
    public static string originScene;

    public static string GetOriginSceneID()
    {
        return originScene ??= SceneManager.GetActiveScene().name;
    }
}
