using System.Collections.Generic;
using UnityEngine;

// Loads the scene's players in; once destroyed, they are no longer loaded again.
public class PlayerLoader : MonoBehaviour
{
    public static PlayerLoader instance;

    public List<Player> players = new List<Player>();

    public void Awake()
    {
        instance = this;
    }
}
