/*
 * A level asset holding its names, gym, section scenes, world points and shell transforms, the
 * player's current place in it, and its lighting and reverb data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Can be created from the editor's Create menu under Game Data/Levels.
/// </summary>
[CreateAssetMenu(fileName = "NewLevelData", menuName = "Game Data/Levels/Level Data")]
public class LevelData : ScriptableObject
{
    public string levelName;
    public string title;
    public bool sceneComplete;
    public InGameGym gym;
    public List<SectionData> sections = new List<SectionData>();
    public List<WorldPoint> worldPoints = new List<WorldPoint>();
    /// <summary>
    /// Starts as an empty array, so it is not null before anything is assigned.
    /// </summary>
    public Transform[] moonSnailShells = new Transform[0];

    //Where the player is in this level
    public int worldIndex;
    public int levelIndex;
    public int mainSection;
    public List<int> extraSections = new List<int>();
    public PlayerLocationData playerLocation;
    public bool useFreezePoint;
    // The colours of each section (LightController), and the level's reverb zones
    public List<Ambience> ambiences = new List<Ambience>();
    public List<DepthFogPPSSettings.ReverbZone> reverbZones = new List<DepthFogPPSSettings.ReverbZone>();

    [System.Serializable]
    public class Ambience
    {
        public Color backgroundColor, horizonColor, groundColor, sand, grass, rock, rockFresnel, sandFresnel, sandShadow, yappHSV, algaeColorA, algaeColorB;
    }

    [System.Serializable]
    public class SectionData
    {
        /// <summary>
        /// Typed as Object, so the inspector accepts any asset here.
        /// </summary>
        public Object scene;
        public Object courseScene;
    }
}
