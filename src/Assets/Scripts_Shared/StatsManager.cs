using UnityEngine;

// The scene's keeper of run stats; RestartGameManager tears it down on a restart
public class StatsManager : MonoBehaviour
{
    public static StatsManager instance;

    public void Awake()
    {
        instance = this;
    }
}
