using DG.Tweening;
using FMODUnity;
using UnityEngine;

// Token: 0x02000062 RID: 98
public class TopodaMenu : MenuWindow
{
	// Token: 0x06000424 RID: 1060 RVA: 0x00024836 File Offset: 0x00022A36
	public override MenuWindow OpenWindow()
	{
		this.ConfirmRefundPossible();
		MenuWindow.SelectButtonStatic(this.refundButton);
		return base.OpenWindow();
	}

	// Token: 0x06000425 RID: 1061 RVA: 0x0002485E File Offset: 0x00022A5E
	public void OpenShop()
	{
		this.ForceClose();
		this.ShopMenu.OpenWindow();
	}

	// Token: 0x06000426 RID: 1062 RVA: 0x00024871 File Offset: 0x00022A71
	public void CashInWhorls()
	{
		if (!this.AnythingToRefund())
		{
			this.WhorlFailMenu.OpenWindow();
			return;
		}
		this.ForceClose();
		CrabFile.current.SetInt("DebugRollback", CrabFile.current.GetInt("DebugRollback") + TopodaMenu.RefundAmount);
		this.WhorlSuccessWindow.OpenWindow();
	}

	// Token: 0x06000427 RID: 1063 RVA: 0x000248A4 File Offset: 0x00022AA4
	public void TryRefund()
	{
		this.ConfirmRefundPossible();
		TopodaMenu.RefundAmount = this.CollectTotalCrystals();
		this.refundButton.gameObject.SetActive(TopodaMenu.RefundAmount > 0);
		if (TopodaMenu.RefundAmount > 0 && this.tryPrompt)
		{
			this.Close();
			this.tryPrompt.OpenWindow();
			return;
		}
		if (TopodaMenu.RefundAmount > 0)
		{
			this.DoRefund();
			CrabFile.current.SetInt("SkillRespecs", 1);
			return;
		}
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	// Token: 0x06000428 RID: 1064 RVA: 0x0002491C File Offset: 0x00022B1C
	public void DoRefund()
	{
		TopodaMenu.RefundAmount = this.CollectTotalCrystals();
		this.refundButton.gameObject.SetActive(false);
		this.ForceClose();
		this.confirmRefundPrompt.OpenWindow();
	}

	// Token: 0x06000429 RID: 1065 RVA: 0x00024947 File Offset: 0x00022B47
	public void ConfirmRefundPossible()
	{
		this.refundButton.gameObject.SetActive(TopodaMenu.RefundAmount > 0 && CrabFile.current.GetInt("SkillRespecs") <= 0);
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	// Token: 0x0600042A RID: 1066 RVA: 0x0002497B File Offset: 0x00022B7B
	public bool AnythingToRefund()
	{
		return TopodaMenu.RefundAmount > 0;
	}

	// Token: 0x0600042B RID: 1067 RVA: 0x00024988 File Offset: 0x00022B88
	public void DebugTotalCosts()
	{
		int normalTreeTotal = 0;
		int passiveTreeTotal = 0;
		EggData[] possibleControlledEggs = PossibleEggTypes.instance.possibleControlledEggs;
		for (int i = 0; i < possibleControlledEggs.Length; i++)
		{
			if (!possibleControlledEggs[i].heritageMode)
			{
				normalTreeTotal += possibleControlledEggs[i].price;
			}
		}
		EggData[] possibleNormalEggs = PossibleEggTypes.instance.possibleNormalEggs;
		for (int i = 0; i < possibleNormalEggs.Length; i++)
		{
			if (!possibleNormalEggs[i].heritageMode)
			{
				normalTreeTotal += possibleNormalEggs[i].price;
			}
		}
		EggData[] possiblePassiveEggs = PossibleEggTypes.instance.possiblePassiveEggs;
		for (int i = 0; i < possiblePassiveEggs.Length; i++)
		{
			if (!possiblePassiveEggs[i].heritageMode)
			{
				passiveTreeTotal += possiblePassiveEggs[i].price;
			}
		}
		Debug.Log("NormalTreeTotal: " + normalTreeTotal.ToString());
		Debug.Log("PassiveTreeTotal: " + passiveTreeTotal.ToString());
	}

	// Token: 0x0600042C RID: 1068 RVA: 0x00024A60 File Offset: 0x00022C60
	public int CollectTotalCrystals()
	{
		int totalCrystals = 0;
		EggData[] possibleControlledEggs = PossibleEggTypes.instance.possibleControlledEggs;
		for (int i = 0; i < possibleControlledEggs.Length; i++)
		{
			if (!possibleControlledEggs[i].heritageMode && possibleControlledEggs[i].costPurchased)
			{
				totalCrystals += possibleControlledEggs[i].price;
			}
		}
		EggData[] possibleNormalEggs = PossibleEggTypes.instance.possibleNormalEggs;
		for (int i = 0; i < possibleNormalEggs.Length; i++)
		{
			if (!possibleNormalEggs[i].heritageMode && possibleNormalEggs[i].costPurchased)
			{
				totalCrystals += possibleNormalEggs[i].price;
			}
		}
		return totalCrystals;
	}

	// Token: 0x0600042D RID: 1069 RVA: 0x00024AF0 File Offset: 0x00022CF0
	public void ClearAdaptations()
	{
		EggData[] possibleControlledEggs = PossibleEggTypes.instance.possibleControlledEggs;
		for (int i = 0; i < possibleControlledEggs.Length; i++)
		{
			possibleControlledEggs[i].costPurchased = false;
		}
		EggData[] possibleNormalEggs = PossibleEggTypes.instance.possibleNormalEggs;
		for (int i = 0; i < possibleNormalEggs.Length; i++)
		{
			possibleNormalEggs[i].costPurchased = false;
		}
	}

	[NaughtyAttributes.BoxGroup("Topoda")]
	public MenuWindow ShopMenu;

	[NaughtyAttributes.BoxGroup("Topoda")]
	public AdaptationShopButtonList buttonShopList;

	[NaughtyAttributes.BoxGroup("Topoda")]
	public MenuWindow WhorlSuccessWindow;

	[NaughtyAttributes.BoxGroup("Topoda")]
	public MenuWindow WhorlFailMenu;

	public static int RefundAmount;

	public ButtonFlag refundButton;

	public YesNoMenuWindow tryPrompt;

	public MenuWindow confirmRefundPrompt;

	public MenuWindow denyRefundPrompt;
}
