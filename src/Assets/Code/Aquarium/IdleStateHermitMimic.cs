/*
 * Extends the idle state so that, when ignoreAudioWhileHiding is set, audio aggro events are
 * dropped while the parent HermitMimic reports hiding; otherwise the base handling runs.
 */
using UnityEngine;

public class IdleStateHermitMimic : IdleState
{
    public HermitMimic _mimic;
    public HermitMimic mimic
    {
        get
        {
            if(!_mimic)
            {
                _mimic = GetComponentInParent<HermitMimic>();
            }
            return _mimic;
        }
    }

    public bool ignoreAudioWhileHiding;
    public override void TestAudioEventTriggered(AudioAggroEvent audioEvent)
    {
        if(ignoreAudioWhileHiding && mimic.hiding)
        {
            return;
        }
        base.TestAudioEventTriggered(audioEvent);
    }
}
