/*
 * Tracks scene changes: Awake subscribes to SceneManager.sceneLoaded, and each load shifts the
 * current name into LastLoadedSceneName, adds one to that scene's visit count and raises
 * OnSceneFinalised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Links scenes: remembers the scene loaded before this one, counts visits per scene and loads cutscene scenes.
public class SceneLinker : MonoBehaviour
{
    [Serializable]
    public class Target
    {
        public string cutsceneName;
    }

    public static class SceneVisits
    {
        /// <summary>
        /// Static, so counts outlive any one SceneLinker instance.
        /// </summary>
        static readonly Dictionary<string, int> visits = new Dictionary<string, int>();

        public static int GetVisits(string scene)
        {
            // A scene never counted reads as 0, so its first load stores 1.
            return visits.TryGetValue(scene, out int v) ? v : 0;
        }

        public static void SetVisits(string scene, int count)
        {
            visits[scene] = count;
        }
    }

    public static SceneLinker Instance;

    public Target[] targets;
    public string LastLoadedSceneName;
    public event Action OnSceneFinalised;
    string currentSceneName;

    public void Awake()
    {
        Instance = this;
        currentSceneName = SceneManager.GetActiveScene().name;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnDestroy()
    {
        // Unsubscribes so a destroyed linker gets no later load callbacks.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LastLoadedSceneName = currentSceneName;
        currentSceneName = scene.name;
        SceneVisits.SetVisits(scene.name, SceneVisits.GetVisits(scene.name) + 1);
        // Raised last, so listeners already see the updated names and count.
        OnSceneFinalised?.Invoke();
    }

    public void TransitionToCutsceneScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
