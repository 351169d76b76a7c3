using TMPro;
using UnityEngine;

// A training on the Moon Snail's stowaway training menu, showing what it costs.
public class PassengerTrainingButton : MonoBehaviour
{
	public StowawayUpgradeData.Type action;

	public TextMeshProUGUI costText;

	public void RefreshCost()
	{
		StowawayUpgradeData data = System.Array.Find(StowawayUpgradeData.upgradeData, d => d.type == this.action);
		this.costText.text = data != null ? data.cost.ToString() : "";
	}
}
