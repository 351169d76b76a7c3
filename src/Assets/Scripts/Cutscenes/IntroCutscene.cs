/*
 * Plays an intro sequence once the progress flag FutureIntroLoanSharkChat exists. Start hooks
 * OnSceneLoaded to progress updates and, only in twoBeersMode, to scene loads; playingScene stops
 * runs from overlapping. The coroutine branches on the active scene. In Bingus Village it prepares
 * the screen and registers a one-shot handler for cutscene2 finishing, which spawns a shell and
 * resets visit counts. Elsewhere it marks FutureLoanSharkChat and plays cutscene directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;

public class IntroCutscene : MonoBehaviour
{
    public Shell shellPrefab;

    [Required]
    public CutsceneContent cutscene;
    [Required]
    public CutsceneContent cutscene2;

    public bool playingScene;

    /// <summary>
    /// Kept so that OnDestroy unsubscribes the same delegate Start subscribed; it stays null after
    /// an early return, and removing null does nothing.
    /// </summary>
    private System.Action<Scene, LoadSceneMode> sceneLoadedHandler;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Without this flag nothing is subscribed, so the sequence can then start only from the
        // context menu.
        if (!ProgressManager.Instance.CheckProgress("FutureIntroLoanSharkChat")) return;
        ProgressManager.Instance.OnProgressUpdate += OnSceneLoaded;
        sceneLoadedHandler = SceneManager_sceneLoaded;
        SceneManager.sceneLoaded += sceneLoadedHandler;

        void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            if(PersistentDataManager.twoBeersMode==false) return;
            OnSceneLoaded();
        }

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        ProgressManager.Instance.OnProgressUpdate -= OnSceneLoaded;
        SceneManager.sceneLoaded -= sceneLoadedHandler;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Force play scene")]
    public void OnSceneLoaded()
    {
        // playingScene is cleared only at the end of IntroCutsceneRoutine, so events that arrive
        // during a run are ignored.
        if (playingScene) return;
        playingScene = true;

        Debug.LogWarning("SCENE LOADED");
        Debug.LogWarning("Current: " + SceneManager.GetActiveScene().name);
        Debug.LogWarning("Previoius: " + SceneLinker.Instance.LastLoadedSceneName);

        StartCoroutine(IntroCutsceneRoutine());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetLoanSharkSequenceValues()
    {
        ScreenFader.Instance.TryFadeToColor(ScreenFader.Instance.durationFovPair.dur, ScreenFader.Instance.defaultToColor, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator IntroCutsceneRoutine()
    {
        yield return new WaitForSeconds(.5f);

        if (SceneManager.GetActiveScene().name == "LoanShark")
        {

            DialogueManager.instance.videoLog.cautionFlag = true;
            // Requires loadedContent to hold at least one entry.
            DialogueManager.instance.videoLog.recordedContent.Add(DialogueManager.instance.videoLog.loadedContent[0]);
        }

        bool scene2 = SceneManager.GetActiveScene().name == "Bingus Village";

        playingScene = true;

        if (scene2)
        {
            ScreenFader.Instance.SetPipAmount(0);

            yield return new WaitForSeconds(.5f);
            ScreenFader.Instance.TryFadeToColor(.2f, new Color(0f, 0f, 0f, 0f), true);

            ScreenFader.Instance.SetPipAmount(0);

            // The handler runs only when cutscene2 finishes, and this routine does not start that
            // cutscene. Setting OnCutsceneFinish to null at the end of the handler drops every
            // subscriber, not just this one.
            cutscene2.OnCutsceneFinish += delegate
            {
                SceneLinker.SceneVisits.SetVisits("LoanShark", 0);
                SceneLinker.SceneVisits.SetVisits("Bingus Village", 0);

                // Spawns two units in front of the player and one unit down, at 0.007 scale; with
                // 3 entries in Shell.allShells the name becomes Shell2.
                Shell newShell = Instantiate(shellPrefab, Player.instance.transform.position + Player.instance.transform.forward * 2 - Player.instance.transform.up, Player.instance.transform.rotation);
                newShell.transform.localScale = Vector3.one * 0.007f;
                newShell.name = "Shell" + (Shell.allShells.Count - 1);

                if (ProgressManager.Instance.CheckProgress("FutureLoanSharkChat") == false)
                {
                    ProgressManager.Instance.SetProgress("FutureLoanSharkChat");
                }

                ScreenFader.Instance.TryFadeToColor(.2f, ScreenFader.Instance.defaultToColor, true);
                StartCoroutine(ScreenFader.Instance.FadeOut(new ScreenFader.FAPair(.2f, 1)));

                cutscene2.OnCutsceneFinish = null;
            };
            yield return new WaitForSeconds(1f);


            ProgressManager.Instance.SetProgress("SpokenToDuchess2");

        }
        else
        {
            ScreenFader.Instance.TryFadeToColor(.2f, new Color(0f, 0f, 0f, 0f), true);

            ScreenFader.Instance.SetPipAmount(0);


            if (ProgressManager.Instance.CheckProgress("FutureLoanSharkChat") == false)
            {
                ProgressManager.Instance.SetProgress("FutureLoanSharkChat");
            }

            // Waits for the whole cutscene to finish before the extra second.
            yield return Cutscene.Play(cutscene);
            yield return new WaitForSeconds(1f);

        }


        // Allows OnSceneLoaded to start another run.
        playingScene = false;

    }
}
