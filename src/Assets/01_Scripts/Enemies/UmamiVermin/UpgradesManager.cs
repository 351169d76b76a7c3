// The dispatch's upgrades: the Dispatch skill makes it deadly, a DispatchHPRegen stowaway makes it heal fully.
// A dispatch holds the bloodshell in its level until its animation ends; meanwhile no other dispatch there can be used.
public class UpgradesManager
{
    public static readonly UpgradesManager instance = new UpgradesManager();

    public string bloodshellLevel;

    public LevelManager levelManager { get { return LevelManager.instance; } }

    public bool dispatchToDeathTier2 { get { return SkillTreeUnlocks.Dispatch.IsUnlocked(); } }

    public bool dispatchToFull
    {
        get
        {
            return PassengerManager.GetStowawayModValue(StowawayModType.DispatchHPRegen) > 0f;
        }
    }

    public bool CanGetBloodshell(string levelName)
    {
        return bloodshellLevel != levelName;
    }

    public void RequestBloodshell()
    {
        bloodshellLevel = levelManager.GetLevelName();
    }
}
