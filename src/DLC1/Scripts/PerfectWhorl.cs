using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class PerfectWhorl : Shell
{
    [Tooltip("This refrence is used to access wear/unwear-specific code.")]
    public Firth firth;
    [Tooltip("The absolute parent object of the shell's non-crakced and cracked objects.")]
    public GameObject wholeObject;
    [Tooltip("The object containing the shell's collider, cosmetic representation, skeleton and ArmorConstraints")]
    public GameObject crackedObject;
    public Animator animator;

    public override void OnWear(Transform wearSpot, bool wearAsHammer = false)
    {
        base.OnWear(wearSpot, wearAsHammer);
    }

    /// <summary>
    /// This method will cause the Whorl to crack. This means that the non-cracked object will be turned off,
    /// the cracked object will be turned on and the player will be disarmored.
    /// </summary>
    public void Crack()
    {
        // The animator is optional; without one, the crack only swaps the objects.
        if(animator != null)
        {
            animator.SetBool("FinalStates", true);
        }

        crackedObject.SetActive(true);
        wholeObject.SetActive(false);        

        // The player loses this shell: it is unarmed first, then unworn.
        firth.Unarm();
        firth.Unwear();
    }
}
