// What the crab keeps through death, in the active save: its crystals, the stowaway trainings bought, its fork.
public static class PersistentDeathCounter
{
	public enum ForkType { NONE, FORK }

	public static int Crystals
	{
		get { return StatManager.instance.statUmami; }
		set { StatManager.instance.AdjustStat(StatManager.StatType.UMAMI, value - StatManager.instance.statUmami, true); }
	}

	public static int purchasedPassengerTrainingAmount
	{
		get { return CrabFile.current.GetInt("purchasedPassengerTraining"); }
		set { CrabFile.current.SetInt("purchasedPassengerTraining", value); }
	}

	public static ForkType activeFork
	{
		get { return Player.instance.forkLevel > 0 ? ForkType.FORK : ForkType.NONE; }
	}
}
