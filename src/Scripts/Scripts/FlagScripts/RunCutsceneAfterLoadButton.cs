/*
 * Plays a named cutscene after a scene has loaded. Each instance listens for scene loads and
 * reacts only when a scene with its own sceneName loads. What plays comes from the static type and
 * name fields, which all instances share. The static routine finds a CutsceneContent by object
 * name and plays it either as a cinematic, with optional letterbox bars and a delay, or as chatter
 * that clears cutscene memory when its dialogue ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunCutsceneAfterLoadButton : MonoBehaviour
{
    public CUTSCENETYPE cutsceneType;
    public string sceneName;
    /// <summary>
    /// The instance's sceneName only decides which load triggers playback; these statics decide
    /// what is looked up and how it plays.
    /// </summary>
    public static CUTSCENETYPE cutsceneTypeToLoad;
    public static string sceneNameToLoad;
    public enum CUTSCENETYPE
    {
        Cinematic,
        Chatter,
    }
    public void Awake()
    {
        this.InitLoadListener();
    }

    public void InitLoadListener()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != sceneName) return;
        // Unity's overloaded null check is true for a destroyed instance, so its handler is
        // removed here; this load's playback still goes ahead.
        if (this == null) SceneManager.sceneLoaded -= OnSceneLoaded;
        FindAndPlayCutscene();
    }

    public static void FindAndPlayCutscene()
    {
        CutsceneManager.ClearMemory();
        DialogueManager.instance.dialogueIsRunning = false;
        Debug.Log("-----> Trying to find and play " + cutsceneTypeToLoad + ", " + sceneNameToLoad);
        // Started on the game manager because the method is static and has no instance of its own
        // to run the coroutine.
        GameManager.instance.StartCoroutine(FindAndPlayCutsceneRoutine());
    }

    public static IEnumerator FindAndPlayCutsceneRoutine()
    {
        if (cutsceneTypeToLoad == CUTSCENETYPE.Cinematic)
        {
            // Searches every CutsceneContent, inactive ones included, and takes the first whose
            // GameObject name matches; when nothing matches, nothing plays.
            if (System.Array.Find(Object.FindObjectsOfType<CutsceneContent>(true), delegate (CutsceneContent c) { return c.name == sceneNameToLoad; }) is CutsceneContent cinematicPlayer)
            {
                if(!cinematicPlayer.disableCinematicBars)
                    GUIManager.instance._letterboxActive = true;
                // The wait uses real time, so time scale does not affect it, and it is shortened
                // by the intro skip amount: a skip of 0.5 leaves a wait of 1 second.
                yield return CoroutineExtensions.WaitForRealSeconds(1.5f - CutsceneManager.cinematicIntroSkipAmount);
                cinematicPlayer.gameObject.SetActive(true);
                Debug.Log("-->Playing Cutscene");
                cinematicPlayer.StartPlayRoutine();
                CutsceneManager.ClearMemory();
            }
        }
        else if (cutsceneTypeToLoad == CUTSCENETYPE.Chatter)
        {
            if (System.Array.Find(Object.FindObjectsOfType<CutsceneContent>(true), delegate (CutsceneContent c) { return c.name == sceneNameToLoad; }) is CutsceneContent chatter)
            {
                chatter.gameObject.SetActive(true);
                // For chatter, memory is cleared when the dialogue ends rather than right after
                // starting, unlike the cinematic branch.
                CutsceneManager.Instance.OnDialogueEnd = (() => CutsceneManager.ClearMemory());
                chatter.StartPlayRoutine();
                Debug.Log("-->Playing Chatter Cutscene");
            }
        }
        yield break;
    }
}
