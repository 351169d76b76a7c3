using UnityEngine;

// The scene's post-processing owner; RestartGameManager tears it down on a restart
public class PostProcessManager : MonoBehaviour
{
    public static PostProcessManager instance;

    public void Awake()
    {
        instance = this;
    }
}
