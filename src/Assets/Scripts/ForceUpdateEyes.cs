/*
 * After each frame's animation, including in edit mode, forces the animator to re-evaluate and the
 * eye tracker to snap to its target. It also sets the blink parameter shortly after being enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ForceUpdateEyes : MonoBehaviour
{
    public EyeTracker eyeTracker;
    public Animator anim;
    public const string blinkString = "Blink";

    public void OnEnable()
    {
        StartCoroutine(BlinkRoutine());
    }

    public void LateUpdate()
    {
        if (anim)
        {
            if (!Application.isPlaying)
            {
                anim.SetFloat(blinkString, 1f);
            }
            // A zero delta applies the current parameter values without advancing animation time.
            anim.Update(0f);
        }
        if (eyeTracker) eyeTracker.ForceLookAtTarget();
    }

    public IEnumerator BlinkRoutine()
    {
        // A realtime wait, so the delay still passes when the time scale is zero.
        yield return new WaitForSecondsRealtime(.1f);

        anim.SetFloat(blinkString, 1f);

        yield return new WaitForEndOfFrame();
    }

}
