/*
 * While enabled, listens for any shell being entered; for the assigned shell it unlocks
 * boolProgress and the intValue on intProgress, whichever are set.
 */
using UnityEngine;


public class SetSaveBoolOnEnterMoonShell : ProgressSetterBase
{
    public MoonSnailShell shell;
    public void OnEnable()
    {
        MoonSnailShell.EnterShellEvent += TestEnterShell;
    }
    public void OnDisable()
    {
        MoonSnailShell.EnterShellEvent -= TestEnterShell;
    }

    public void TestEnterShell(MoonSnailShell s)
    {
        
        if (s != shell) return;
        if(boolProgress)
        {
            boolProgress.Unlock();
        }
        if(intProgress)
        {
            intProgress.UnlockValue(intValue);
        }
    }
   
}
