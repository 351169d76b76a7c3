using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

// The NPCs' quest errands: the fights they hand out, kept in the crab file, and the calls waiting for the next level to load.
public class QuestHandler : MonoBehaviour
{
    static QuestHandler _instance;

    public static QuestHandler instance
    {
        get
        {
            return _instance != null ? _instance : _instance = new GameObject("QuestHandler").AddComponent<QuestHandler>();
        }
    }

    public UnityEvent levelInvokes = new UnityEvent();

    public void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += (scene, mode) => levelInvokes.Invoke();
    }

    // Counts the times the player took up this encounter's fight
    public void CheckEncounterQuests(Encounter encounter)
    {
        string key = "Quest_" + encounter.encounter.name;
        CrabFile.current.SetInt(key, CrabFile.current.GetInt(key) + 1);
    }
}
