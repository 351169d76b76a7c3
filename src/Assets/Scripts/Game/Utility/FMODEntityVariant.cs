/*
 * Keeps the FMOD Studio source on the same object looping. Start switches it from one-shot to
 * play-on-awake and plays it. Each frame, Update restarts it when idle, or stops and releases it
 * once the entity manager reports genesisDead.
 */
using FMODUnity;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FMODEntityVariant : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        FMODStudioSource fmodS = GetComponent<FMODStudioSource>();
        if(fmodS != null)
        {
            fmodS.OneShot = false;
            fmodS.PlayOnAwake = true;
            fmodS.Play();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        FMODStudioSource fmodS = GetComponent<FMODStudioSource>();
        if (fmodS != null)
        {
            bool shouldPlay = !EntityManager.instance.genesisDead;
            // A restart needs a valid instance, a non-empty event and the idle state, so a source
            // that is already playing is left alone.
            if (shouldPlay && fmodS.EventInstance.isValid() && fmodS.PlayOnAwake && fmodS.Event.NotEmpty() && (fmodS.CurrentState == FMODStudioSource.State.Idle))
            {
                RuntimeManager.AttachInstanceToGameObject(fmodS.EventInstance, fmodS.GetComponent<Transform>(), fmodS.GetComponent<Rigidbody>());

                fmodS.OneShot = false;
                fmodS.PlayOnAwake = true;
                fmodS.Play();
            }
            else if(!shouldPlay && fmodS.EventInstance.isValid())
            {
                RuntimeManager.DetachInstanceFromGameObject(fmodS.EventInstance);

                // Stopped with no fade-out, then released.
                fmodS.EventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                fmodS.EventInstance.release();
            }
        }
    }
}
