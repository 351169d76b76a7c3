/*
 * The singleton is loaded from Resources on first access and cached. SoundTable.Get searches its
 * clips in order for the first non-null clip with a matching name, and returns null if there is
 * none.
 */
using System;
using UnityEngine;

// The game's tables of plain audio clips, found by name (Resources/SoundDB)
[CreateAssetMenu(menuName = "Game Data/Sound DB")]
public class SoundDB : ScriptableObject
{
    static SoundDB _singleton;

    public static SoundDB singleton
    {
        get
        {
            return _singleton != null ? _singleton : _singleton = Resources.Load<SoundDB>("SoundDB");
        }
    }

    public SoundTable characterTable = new SoundTable();

    [Serializable]
    public class SoundTable
    {
        public AudioClip[] clips = new AudioClip[0];

        public AudioClip Get(string clipName)
        {
            return Array.Find(clips, c => c != null && c.name == clipName);
        }
    }
}
