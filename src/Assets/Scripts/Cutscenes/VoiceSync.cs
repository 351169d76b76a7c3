/*
 * Copies an animator float into the mouth parameters. LateUpdate reads the parameter named
 * fmodParamName plus "Data", and when its value has changed since the last frame, writes it to
 * Voice and VoicePTEnableData. OnEnable also switches on MouthActive.
 */
using UnityEngine;
using NaughtyAttributes;
using FMODUnity;

public class VoiceSync : MonoBehaviour
{
    public Animator _anim;
    [ReadOnly]
    public string animParamName;
    [Dropdown("fmodParamNames")]
    public string fmodParamName;

    public string[] fmodParamNames;

    [ReadOnly]
    public float fmodParam;
    [ReadOnly]
    public float oldParam;

    public Animator Anim
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }

            return _anim;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if(_anim == null)
        {
            _anim = GetComponent<Animator>();
        }

        // The blink and brow triggers fire only when MouthActive was off, so enabling the
        // component again does not fire them a second time.
        if (_anim.GetBool("MouthActive") == false)
        {
            _anim.SetBool("MouthActive", true);
            _anim.SetTrigger("BlinkAdd");
            _anim.SetTrigger("BrowSadAdd");
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        animParamName = fmodParamName + "Data";

        oldParam = fmodParam;

        // Uses _anim directly and relies on OnEnable having found it; oldParam holds the previous
        // frame's value for the change test.
        fmodParam = _anim.GetFloat(animParamName);

        if (fmodParam != oldParam)
        {
           _anim.SetFloat("Voice", fmodParam);
           _anim.SetFloat("VoicePTEnableData", fmodParam);
        }
    }
}
