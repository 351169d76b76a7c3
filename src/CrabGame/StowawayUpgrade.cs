using FMODUnity;
using UnityEngine;

// Token: 0x02000060 RID: 96
public class StowawayUpgrade : MonoBehaviour
{
	// Token: 0x170000DD RID: 221
	// (get) Token: 0x06000411 RID: 1041 RVA: 0x000244C9 File Offset: 0x000226C9
	public static int cost
	{
		get
		{
			return StowawayUpgradeData.upgradeData[PersistentDeathCounter.purchasedPassengerTrainingAmount].cost;
		}
	}

	// Token: 0x170000DE RID: 222
	// (get) Token: 0x06000412 RID: 1042 RVA: 0x000244DC File Offset: 0x000226DC
	public bool canAffordNextUpgrade
	{
		get
		{
			return PersistentDeathCounter.Crystals >= StowawayUpgrade.cost;
		}
	}

	// Token: 0x06000413 RID: 1043 RVA: 0x000244F0 File Offset: 0x000226F0
	public void Purchase()
	{
		PersistentDeathCounter.Crystals -= StowawayUpgrade.cost;
		PersistentDeathCounter.purchasedPassengerTrainingAmount++;
		this.RefreshTrainingButton();
		if (this.successWindow)
		{
			base.StartCoroutine(GenericCoroutines.CallMethodOnNextFrameRoutine(delegate
			{
				this.successWindow.OpenWindow();
			}));
		}
	}

	// Token: 0x06000414 RID: 1044 RVA: 0x0002454C File Offset: 0x0002274C
	public void OnEnable()
	{
		this.RefreshTrainingButton();
	}

	// Token: 0x06000415 RID: 1045 RVA: 0x00024554 File Offset: 0x00022754
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RefreshTrainingButton()
	{
		GUIManager gameUI = GUIManager.instance;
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
