// Which kind of shell the player wears now
public class ShellManager
{
    public ShellClass.DefaultShellVariables.itemTypes currentShellType
    {
        get
        {
            return Player.instance != null && Player.instance.shell != null
                ? Player.instance.shell.stats.itemType : ShellClass.DefaultShellVariables.itemTypes.DEFAULT;
        }
    }
}
