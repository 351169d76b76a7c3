/*
 * Singleton that holds a list of LevelData, with the instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDataManager : MonoBehaviour
{
    public static LevelDataManager instance;
    public List<LevelData> leveldata = new List<LevelData>();

    public void Awake()
    {
        instance = this;
    }
}
