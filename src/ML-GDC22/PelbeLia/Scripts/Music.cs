using UnityEngine;

public class Music : MonoBehaviour
{
    public static Music instance;

    // How many enemies currently want the combat music; above zero it plays
    public int combatMusicCount;

    public void Awake()
    {
        instance = this;
    }
}
