/*
 * Holds a gym level's setup (sections, scenes, dialogue positions, world) and its progress, with
 * the instance set in Awake. Completed sections collect in one list, and OnLevelComplete sets
 * levelComplete.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameGym : MonoBehaviour
{
    public static InGameGym instance;

    public int group;
    public int mainIndex;
    public List<int> extraSections = new List<int>();
    public bool mergedGym;
    public string playerMainScene;
    public List<Section> sections = new List<Section>();
    public List<Vector3> dialoguePositions = new List<Vector3>();
    public GymWorld gymWorld = new GymWorld();

    public bool levelComplete;
    public List<int> completedSections = new List<int>();

    [System.Serializable]
    public class Section
    {
        public string sceneName;
    }

    [System.Serializable]
    public class GymWorld
    {
        public int world;
    }

    public void Awake()
    {
        instance = this;
    }

    public int[] GetSections()
    {
        // Both getters return copies, so callers can't change extraSections through them.
        return extraSections.ToArray();
    }

    public List<int> GetSectionList()
    {
        return new List<int>(extraSections);
    }

    public void OnLevelComplete()
    {
        levelComplete = true;
    }

    public void SceneCompleted(int mainSection, int[] otherSections)
    {
        // Duplicates are kept, so completing section 2 twice lists it twice.
        completedSections.Add(mainSection);
        completedSections.AddRange(otherSections);
    }
}
