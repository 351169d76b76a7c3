/*
 * Each time SceneLinker finalises a scene, waits half a second and checks that every scene in
 * prerequisiteShopScenes has been visited at least once. If so, it advances the post-VHS village
 * phase choice, marks FinishedVCR, and resets the visit counts of Bingus Village and LoanShark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;

public class NewCarciniaIntro : MonoBehaviour
{
    public List<string> prerequisiteShopScenes;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handler.
        SceneLinker.Instance.OnSceneFinalised += TestNextPhase;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        SceneLinker.Instance.OnSceneFinalised -= TestNextPhase;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TestNextPhase()
    {
        StartCoroutine(NextPhaseRoutine());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator NextPhaseRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        foreach(var scene in prerequisiteShopScenes)
        {
            // A single unvisited scene stops the routine; an empty list passes straight through.
            if(SceneLinker.SceneVisits.GetVisits(scene) == 0)
            {
                yield break;
            }
        }

        // These writes repeat on every later finalise once the condition holds.
        ProgressManager.Instance.SetChoice(ProgressReaderBase.ChoiceEnum.postVhsBingusVillagePhase, 1);
        ProgressManager.Instance.SetProgress("FinishedVCR");
        SceneLinker.SceneVisits.SetVisits("Bingus Village", 0);
        SceneLinker.SceneVisits.SetVisits("LoanShark", 0);
    }
}
