/*
 * A CutsceneTrigger whose OnPlayScene runs the base steps first and then sets the screen fader's
 * pip amount to zero.
 */
using UnityEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;

public class LoanSharkTrigger : CutsceneTrigger
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnPlayScene()
    {
        base.OnPlayScene();
        ScreenFader.Instance.SetPipAmount(0);
    }
}
