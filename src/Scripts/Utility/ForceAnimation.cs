/*
 * Each time it is enabled, makes the Animator play the state named animationToForce immediately.
 */
using UnityEngine;

public class ForceAnimation : MonoBehaviour
{
    public Animator anim;
    public string animationToForce;

    public void OnEnable()
    {
        anim.Play(animationToForce);
    }
}
