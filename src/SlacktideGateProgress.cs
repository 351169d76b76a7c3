/*
 * A gate whose animator bool can only be true when noGut is set; OpenGate plays its sound,
 * animates, unlocks the root's first ProgressBool and saves.
 */
using UnityEngine;
using NaughtyAttributes;
public class SlacktideGateProgress : ProgressReaderAnimator
{
    public bool noGut;
    public override bool boolIsActive => noGut;

    public void OpenGate()
    {
        GetComponent<AudioSource>().Play();
        SetAnimation(true);
        WriteSaveData();
    }

    public void WriteSaveData()
    {
        ProgressBool prog = transform.root.GetComponentInChildren<ProgressBool>();
        prog.Unlock();

        SaveDataMgr.SaveGameData();
    }
}
