using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunCutsceneAfterLoadButton : MonoBehaviour
{
    public CUTSCENETYPE cutsceneType;
    public string sceneName;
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
        SaveLoadManager.instance.AddCallBackOnSceneLoad(this.sceneName, FindAndPlayCutscene);
    }

    public static void FindAndPlayCutscene()
    {
        CutsceneManager.ClearMemory();
        ChatterManager.instance.chatterStatus = ChatterManager.ChatterStatus.None;
        Debug.Log("-----> Trying to find and play " + cutsceneTypeToLoad + ", " + sceneNameToLoad);
        SaveLoadManager.instance.StandardDouble(FindAndPlayCutsceneRoutine());
    }

    public static IEnumerator FindAndPlayCutsceneRoutine()
    {
        if (cutsceneTypeToLoad == CUTSCENETYPE.Cinematic)
        {
            if (CutsceneManager.TryGetCinematicClip(CutsceneManager.cinematicContentDirectory.Find(delegate (CutsceneContent c) { return c.cutsceneName == sceneNameToLoad; }), out CutscenePlayer cinematicPlayer))
            {
                if(!cinematicPlayer.cinematic.disableCinematicBars)
                    CinematicBarManager.FadeBars(true);
                yield return CoroutineExtensions.WaitForRealSeconds(1.5f - CutsceneManager.cinematicIntroSkipAmount);
                cinematicPlayer.gameObject.SetActive(true);
                Debug.Log("-->Playing Cutscene");
                cinematicPlayer.Play();
                CutsceneManager.ClearMemory();
            }
        }
        else if (cutsceneTypeToLoad == CUTSCENETYPE.Chatter)
        {
            if (CutsceneManager.TryGetChatterCutscene(CutsceneManager.chatterContentDirectory.Find(delegate (CutsceneContent c) { return c.cutsceneName == sceneNameToLoad; }), out ConversableCharacter chatter))
            {
                chatter.OverrideToCutsceneDefault();
                chatter.overrideDialogueEndFunction = (() => CutsceneManager.ClearMemory());
                ChatterManager.instance.PlayOverrideChatter(chatter);
                Debug.Log("-->Playing Chatter Cutscene");
            }
        }
        yield break;
    }
}
