/*
 * If progress for dialogueIndex is already recorded at Awake, every later progress update runs a
 * short fade routine. After half a second it clears pips, finishes any running fade, starts a 1.25
 * second fade to opaque black, and then waits another second. playingScene blocks overlapping
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
public class WakeUpInDeepCutscene : MonoBehaviour
{
    public string dialogueIndex;
    public bool playingScene;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (!ProgressManager.Instance.CheckProgress(dialogueIndex)) return;
        ProgressManager.Instance.OnProgressUpdate += OnSceneLoaded;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Removing a handler that was never added does nothing, so this also covers Awake's early
        // return.
        ProgressManager.Instance.OnProgressUpdate -= OnSceneLoaded;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button("Play", EButtonEnableMode.Always)]
    public void OnSceneLoaded()
    {
        if (playingScene) return;
        StartCoroutine(OnSceneLoadedRoutine());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator OnSceneLoadedRoutine()
    {
        playingScene = true;
        // Realtime waits keep running when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.5f);
        ScreenFader.Instance.SetPipAmount(0);
        yield return ScreenFader.Instance.FinishCurrentFadeAndDestroy();
        // The fade is started but not awaited, so playingScene can clear before it ends.
        ScreenFader.Instance.TryFadeToColor(1.25f, new Color(0, 0, 0, 1), false, SmartFadeType.IGNORE);
        ScreenFader.Instance.SetPipAmount(0);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return new WaitForSecondsRealtime(0.5f);
        playingScene = false;
    }
}
