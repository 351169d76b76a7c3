using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    public const Level none = null, NoLevel = null;

    //The level the player is in
    public static Level instance;
    public static Player.RespawnData DefaultNextRespawnData;
    public static List<Shell> trackedShells = new List<Shell>();
    public static List<InteractableEntity> trackedItems = new List<InteractableEntity>();

    public string levelName;
    public bool hideGameplayUI, inLevelIntro;
    //The section the level's gates belong to
    public int zoneData;
    public LevelData[] levelData;
    public GameObject levelTransition;
    public LevelMusic levelMusic;
    // Its area music event name, whether its area music gives way on entering it, whether its island hides the spooky sidekick
    public string stopMusicName;
    public bool collapsable, concealIslandSpookySidekick;
    // Buying levels at a Moon Snail Shell: refund mode, and the microplastics a refund gives back
    public bool levelBuyMode;
    public int microplasticsFromRefund;
    // Whether the level leads back (no air-pocket message then), the text shown on entering its first air pocket, and its body
    public bool back;
    public string text;
    public GameObject body;
    public int Levelpos { get { return CrabFile.current.GetInt("playerLevel"); } }

    [System.Serializable]
    public class LevelMusic
    {
        public string waterSource;
    }

    public void Awake()
    {
        instance = this;
    }

    public static int PopulateLevelTracking(List<Shell> shells, List<InteractableEntity> items)
    {
        trackedShells.AddRange(shells);
        trackedItems.AddRange(items);
        return trackedShells.Count + trackedItems.Count;
    }

    public static void Respawn(Player.RespawnData data)
    {
        DefaultNextRespawnData = data;
        GameManager.instance.PlayerDied();
    }

    public class Shallows : Level { }
    public class NewCarcinia : Level { }
    public class OpenOcean : Level { }
    public class ExpiredGrove : Level { }
    public class Scuttleport : Level { }
    public class Unfathom : Level { }
    public class PinBarge : Level { }
    public class BleachedCity : Level { }
    public class TrashIsland : Level { }
    public class level1_Tutorial : Level { }
    public class level2_Spire : Level { }
    public class level3_Water : Level { }
    public class level4_Judgement : Level { }
    public class level5_Evil : Level { }
    public class level6_End : Level { }
}

public class Beach : Level { }
public class Endless : Level { }
