using UnityEngine;

// One stowaway training sold in turn at the Moon Snail: what it trains and what it costs. The trainings are the
// assets under Resources/StowawayUpgrades, in name order.
[CreateAssetMenu(menuName = "Game Data/Stowaway Upgrade")]
public class StowawayUpgradeData : ScriptableObject
{
	public enum Type { ActionSquareNull, hpUp, attackUp, umamiUp, slotCharge, barbedHook }

	public Type type;
	public int cost;

	static StowawayUpgradeData[] _upgradeData;

	public static StowawayUpgradeData[] upgradeData
	{
		get
		{
			return _upgradeData ??= Resources.LoadAll<StowawayUpgradeData>("StowawayUpgrades");
		}
	}
}
