/*
 * On unlock, every ForkMethodHolder in the scene, inactive ones included, activates its object.
 * The pickup animation plays only on Level5K or Level5KSummit. Destroy acts only on Level3, where
 * it shows the destroy line, fades the mesh over 4 seconds, records HasUsedFork and removes the
 * item after DestroyRoutine's matching 4-second wait.
 */
using System.Collections;
using UnityEngine;
using Rewired;
using FMODUnity;
using Unity.Mathematics;
using NaughtyAttributes;
using DG.Tweening;
using UnityEngine.Playables;

public class ForkItem : UnlockItem
{
    public override void Unlocked()
    {
        base.Unlocked();
        foreach (ForkMethodHolder fork in FindObjectsOfType<ForkMethodHolder>(true))
        {
            fork.UnlockFork();
        }

    }

    public override void PlayPickupAnimation()
    {
        if (playPickupAnimation)
        {
            if (ProgressReader.instance.GetProgress("CurrentLevel") == "Level5K" || ProgressReader.instance.GetProgress("CurrentLevel") == "Level5KSummit")
            {
                base.PlayPickupAnimation();
            }
        }
    }

    public override void Destroy()
    {
        if (ProgressReader.instance.GetProgress("CurrentLevel") == "Level3")
        {

            DOText(destroyDialogue, speakerName);
            FadeObjectFromWhite(gameObject.GetComponent<MeshRenderer>(), 4);
            // The coroutine is started by its string name, so renaming DestroyRoutine breaks this
            // call without a compile error.
            StartCoroutine("DestroyRoutine");
            ProgressWriter.instance.SetProgress("HasUsedFork", "Yes");
        }
    }

    public IEnumerator DestroyRoutine()
    {
        yield return new WaitForSeconds(4);
        base.Destroy();
    }
}

public class ForkMethodHolder : MonoBehaviour
{
    public void UnlockFork()
    {
        gameObject.SetActive(true);
    }
}
