/*
 * Maps each Level to its LevelData asset and carries world and section lists. globalWorldData
 * returns the static _worldData when it is set and otherwise the GameManager's worldData.
 * Replicate makes a runtime copy and moves the static reference to it when the original was the
 * global one, so later reads see the copy. GetDataFromLevel switches on Level to pick the matching
 * field.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewWorldData", menuName = "Game Data/Levels/World Data")]
public class WorldData : ScriptableObject
{
	public LevelData shallows;
	public LevelData newCarcinia;
	public LevelData openOcean;
	public LevelData expiredGrove;
	public LevelData scuttleport;
	public LevelData pinBarge;
	public LevelData unfathom;
	public LevelData bleachedCity;
	public LevelData trashIsland;

	public List<World> worlds = new List<World>();
	public LevelData currentLevelData;
	public List<LevelData.SectionData> globalSections = new List<LevelData.SectionData>();
	public List<WorldPoint> globalWorldPoints = new List<WorldPoint>();

	[System.Serializable]
	public class World
	{
		public Level worldChoice;
	}

	//the assumed static instance of all the relevant gameflow info
	public static WorldData _worldData;
	public static WorldData globalWorldData
	{
		get
        {
			// Unity's bool conversion treats an unassigned or destroyed _worldData as false, so
			// the fallback covers both cases; it needs GameManager.instance to exist.
			return _worldData ? _worldData : GameManager.instance.worldData;
		}
	}

	//returns a copy of the given worlddata, placing it in the global world data if they are identical
	public static WorldData Replicate(WorldData original)
    {
		WorldData freshly_squeezed = Instantiate<WorldData>(original);
		if (original == WorldData._worldData) WorldData._worldData = freshly_squeezed;
		return freshly_squeezed;
    }


    public LevelData GetDataFromLevel(Level l)
    {
        switch (l)
        {
            case Level.Shallows:
                return shallows;
            case Level.NewCarcinia:
                return newCarcinia;
            case Level.OpenOcean:
                return openOcean;
            case Level.ExpiredGrove:
                return expiredGrove;
            case Level.Scuttleport:
                return scuttleport;
            case Level.Unfathom:
                return unfathom;
            case Level.PinBarge:
                return pinBarge;
            case Level.BleachedCity:
                return bleachedCity;
            case Level.TrashIsland:
                return trashIsland;
            default:
                // Levels without a case log an error and return null, so callers must handle null.
                Debug.LogError("Somehow used an unindexed level");
                return null;
        }
    }
}
