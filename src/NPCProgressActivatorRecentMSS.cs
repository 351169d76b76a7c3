/*
 * Extends the activator for one moon snail shell: enabling with showByDefault gives that shell a
 * net name, and once the choice on boolProgress is reached, the base visibility is overridden by
 * whether the shell is invested.
 */
using UnityEngine;
public class NPCProgressActivatorRecentMSS : NPCProgressActivator
{
    public MoonSnailShell moonSnailShell;
    public override void OnEnable()
    {
        base.OnEnable();
        if (showByDefault)
        {
            NetNameManager.instance.GiveOneNetName(moonSnailShell);
        }
    }
    public override void UpdateState(ProgressData data)
    {
        base.UpdateState(data);
        {
            // boolProgress must be assigned here, since its choice is read without a check.
            if (data.ReachedChoice(boolProgress.choice))
            {

               
                bool currentState = NetNameManager.instance.IsInvested(moonSnailShell);
                {
                    
                    if (currentState)
                    {
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                }
            }

        }
    }
}
