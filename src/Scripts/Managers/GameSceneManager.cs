using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The order the loaded scenes run in: a scene set to int.MaxValue sleeps (its root objects are off) until given an order again.
public class GameSceneManager : MonoBehaviour
{
    public static GameSceneManager _instance;

    public static GameSceneManager instance
    {
        get
        {
            return _instance ? _instance : (_instance = new GameObject("GameSceneManager").AddComponent<GameSceneManager>());
        }
    }

    public static Scene currentScene { get { return SceneManager.GetActiveScene(); } }
    public Dictionary<string, int> runOrder = new Dictionary<string, int>();

    public void SetRunOrder(Scene scene, int order)
    {
        runOrder[scene.name] = order;
        foreach (GameObject root in scene.GetRootGameObjects())
            if (!root.GetComponentInChildren<GUIManager>(true) && root != gameObject)
                root.SetActive(order != int.MaxValue);
    }
}
