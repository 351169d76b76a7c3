using System.Collections.Generic;

//What the status screens remember: the shells seen and whether the main goals are done
public class UIStatus
{
    public static UIStatus mem = new UIStatus();

    public List<ShellStats> shellSeen = new List<ShellStats>();
    public bool afterMainGoalsFinished;

    public void TryAddShell(ShellStats shell)
    {
        if (!shellSeen.Contains(shell))
            shellSeen.Add(shell);
    }
}
