using System.Collections.Generic;

// The moon snail shells an NPC's net name was given to: the NPC shows itself at the shells invested with one.
public class NetNameManager
{
    public static readonly NetNameManager instance = new NetNameManager();

    public HashSet<MoonSnailShell> investedShells = new HashSet<MoonSnailShell>();

    public void GiveOneNetName(MoonSnailShell mss)
    {
        investedShells.Add(mss);
    }

    public bool IsInvested(MoonSnailShell mss)
    {
        return investedShells.Contains(mss);
    }
}
