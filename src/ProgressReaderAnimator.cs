/*
 * Drives an Animator bool from one progress choice. UpdateState may first switch the animator's
 * AudioCrossFader, then calls SetAnimation with true when the choice from myChoice is unlocked, or
 * the inverse when boolProgress is set together with setProgressFalseOnEnable. SetAnimation finds
 * the animator on this object or else under the parent, and sets the bool by hash, or by name when
 * the hash is -1, always ANDed with boolIsActive.
 */
using UnityEngine;
using NaughtyAttributes;

public class ProgressReaderAnimator : ProgressReaderBase
{
    [BoxGroup("Animation")]
    public Animator anim;
    /// <summary>
    /// A value of -1 makes SetAnimation use animBoolString instead.
    /// </summary>
    [BoxGroup("Animation")]
    [AnimatorParam("anim", AnimatorControllerParameterType.Bool)]
    public int animBool;
    [BoxGroup("Animation")]
    public string animBoolString;
    public bool setProgressFalseOnEnable;
    public bool setProgress;
    public override void UpdateState(ProgressData data)
    { 
        if (manageAudio)
        {
            if (anim == null) anim = GetComponent<Animator>();
            // Without an animator of its own, transform.parent must exist; the search there can
            // also return an animator on a sibling.
            if (!anim) anim = transform.parent.GetComponentInChildren<Animator>();
            AudioCrossFader fader = anim ? anim.GetComponent<AudioCrossFader>() : null;
            if (fader)
            {
                if (data[ParseChoice(myChoice)].unlocked)
                {
                    fader.OverrideCrossfaederNumber(index);
                }
                else
                {
                    fader.RevertToDefaultNumberOverride();
                }
            }
        }
        bool changeBool = true;

        // Example: an unlocked choice with this flag set passes false, and a locked one passes
        // true.
        if(boolProgress && setProgressFalseOnEnable)
        {
            changeBool = false;
        }
        if (data[ParseChoice(myChoice)].unlocked)
        {
            SetAnimation(changeBool);
           
        }
        else
        {
            SetAnimation(!changeBool);
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    /// <summary>
    /// Subclasses can override this to hold the bool false whatever progress says.
    /// </summary>
    public virtual bool boolIsActive => true;
    public virtual void SetAnimation(bool active)
    {
        if (anim == null) anim = GetComponent<Animator>();
        if(!anim) anim = transform.parent.GetComponentInChildren<Animator>();
        if(animBool!=-1)
        {
            if (anim)
            {
                anim.SetBool(animBool, active && boolIsActive);
            }
            else
            {
                print("Couldn't find animator on " + gameObject.name);
            }
        }
        else
        {
            if (anim)
            {
                anim.SetBool(animBoolString, active && boolIsActive);
            }
            else
            {
                print("Couldn't find animator on " + gameObject.name);
            }
        }
    }

}
