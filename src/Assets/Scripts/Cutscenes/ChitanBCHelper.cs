/*
 * Plays the faucet animator's Raise state and, in the same call, sets the configured progress
 * choice back to zero.
 */
using UnityEngine;
using NaughtyAttributes;
using FMODUnity;
using FMOD.Studio;
using MoreMountains.Feedbacks;

public class ChitanBCHelper : MonoBehaviour
{
    public Animator faucetAnimator;
    public ProgressReaderBase.ChoiceEnum setChoice;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Raise()
    {
        faucetAnimator.Play("Raise");
        ProgressManager.Instance.SetChoice(setChoice, 0);
    }
}
