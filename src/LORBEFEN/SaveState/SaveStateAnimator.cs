/*
 * Plays the animation whose name sits at the index given by the saved state, both on Awake and
 * after reloading; a state outside the list, such as 2 with two names, plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveStateAnimator : SaveStateObject
{
    public Animator anim;
    public List<string> animationNames;
    public void Awake()
    {
        if (state >= 0 && state < animationNames.Count)
        {
            anim.Play(animationNames[state]);
        }
    }
    public override void LoadFromFile()
    {
        base.LoadFromFile();
        SetAnimation();
    }

    public virtual void SetAnimation()
    {
        if (state >= 0 && state<animationNames.Count)
        {
            anim.Play(animationNames[state]);
        }
    }
}
