/*
 * Passenger training purchase. The next upgrade's cost is the upgradeData entry at the number
 * already bought, paid in crystals, and the training button stays enabled only while entries
 * remain. The same refresh greys the HUD training icon while a fork is active.
 */
using FMODUnity;
using UnityEngine;

public class StowawayUpgrade : MonoBehaviour
{
	public static int cost
	{
		get
		{
			// Valid only while the bought count is below upgradeData.Length; the refresh disables
			// the button once the count reaches that length.
			return StowawayUpgradeData.upgradeData[PersistentDeathCounter.purchasedPassengerTrainingAmount].cost;
		}
	}

	public bool canAffordNextUpgrade
	{
		get
		{
			return PersistentDeathCounter.Crystals >= StowawayUpgrade.cost;
		}
	}

	public void Purchase()
	{
		PersistentDeathCounter.Crystals -= StowawayUpgrade.cost;
		PersistentDeathCounter.purchasedPassengerTrainingAmount++;
		this.RefreshTrainingButton();
		if (this.successWindow)
		{
			// The success window opens through the routine after the button state has been
			// refreshed.
			base.StartCoroutine(GenericCoroutines.CallMethodOnNextFrameRoutine(delegate
			{
				this.successWindow.OpenWindow();
			}));
		}
	}

	public void OnEnable()
	{
		this.RefreshTrainingButton();
	}

	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RefreshTrainingButton()
	{
		GUIManager gameUI = GUIManager.instance;
		// Without a GUIManager, the button is left unchanged as well.
		if (!gameUI)
		{
			return;
		}
		gameUI.passengerTrainingIcon.color = ((PersistentDeathCounter.activeFork == PersistentDeathCounter.ForkType.NONE) ? gameUI.passengerTrainingIcon.color : Color.grey);
		if (PersistentDeathCounter.purchasedPassengerTrainingAmount >= StowawayUpgradeData.upgradeData.Length)
		{
			this.stowawayButton.GetComponent<BasicMenuButton>().buttonEnabled = false;
			this.stowawayButton.GetComponent<SelectMenuButton>().CacheActiveColors();
			this.stowawayButton.GetComponent<SelectMenuButton>().Deactivate();
			this.stowawayButton.GetComponent<SelectMenuButton>().Deactivate(false);
			return;
		}
		this.stowawayButton.GetComponent<BasicMenuButton>().buttonEnabled = true;
		this.stowawayButton.GetComponent<SelectMenuButton>().Activate(false);
		this.stowawayButton.GetComponent<SelectMenuButton>().Activate();
	}

	public YesNoMenuWindow prompt;

	public GameObject stowawayButton;

	public MenuWindow successWindow;

	public MenuWindow failureWindow;
}
