// Stand-in for Dreamteck.SceneHandler, the scene's music jukebox: lists of level, combat and OST music events; selecting one plays it through the FMOD stand-in.
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

namespace Dreamteck
{
    public class SceneHandler : MonoBehaviour
    {
        public static SceneHandler instance;

        public string[] levelMusicNames = new string[0];
        public string[] scaNames = new string[0];
        public string[] ostNames = new string[0];

        [System.NonSerialized] EventInstance levelMusic, combatMusic;

        void Awake() => instance = this;
        void OnDestroy() { if (instance == this) instance = null; }

        public void LevelMusicSelector(int index) => Play(ref levelMusic, levelMusicNames, index);
        public void CombatMusicSelector(int index) => Play(ref combatMusic, scaNames, index);
        public void OST_MusicSelector(int index) => Play(ref levelMusic, ostNames, index);

        static void Play(ref EventInstance current, string[] names, int index)
        {
            if (names == null || index < 0 || index >= names.Length || string.IsNullOrEmpty(names[index])) return;
            if (current.isValid()) { current.stop(STOP_MODE.ALLOWFADEOUT); current.release(); }
            string path = names[index].StartsWith("event:/") ? names[index] : "event:/" + names[index];
            current = RuntimeManager.CreateInstance(path);
            current.start();
        }
    }
}
