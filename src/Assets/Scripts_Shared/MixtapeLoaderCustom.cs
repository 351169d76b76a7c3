using UnityEngine;

// Loads the levels in order; CurrentLevel is the index of the one being played (0: the first)
public class MixtapeLoaderCustom : MonoBehaviour
{
    public static MixtapeLoaderCustom instance;
    public int CurrentLevel;

    public void Awake()
    {
        instance = this;
    }
}
