/*
 * Adaptation refund and shop hub. RefundAmount is a static sum of the prices of purchased,
 * non-heritage controlled and normal eggs; it is separate from Menu_MoonSnail's, and several
 * methods read the stored value without recomputing it. CashInWhorls adds that amount to a saved
 * counter. TryRefund and DoRefund recompute it and move on to a prompt. ClearAdaptations marks
 * every controlled and normal egg as not purchased.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class TopodaMenu : MenuWindow
{
	public override MenuWindow OpenWindow()
	{
		// Uses the stored RefundAmount, so the button reflects the last computation.
		this.ConfirmRefundPossible();
		MenuWindow.SelectButtonStatic(this.refundButton);
		return base.OpenWindow();
	}

	public void OpenShop()
	{
		this.ForceClose();
		this.ShopMenu.OpenWindow();
	}

	public void CashInWhorls()
	{
		if (!this.AnythingToRefund())
		{
			this.WhorlFailMenu.OpenWindow();
			return;
		}
		this.ForceClose();
		// Adds the last computed RefundAmount without recomputing it first.
		CrabFile.current.SetInt("DebugRollback", CrabFile.current.GetInt("DebugRollback") + TopodaMenu.RefundAmount);
		this.WhorlSuccessWindow.OpenWindow();
	}

	public void TryRefund()
	{
		// The first visibility check uses the old amount. The amount is then recomputed, and the
		// button is shown whenever it is above zero, regardless of the respec counter.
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

	/// <summary>
	/// Unlike Menu_MoonSnail's version, this only recomputes the amount, hides the button and opens
	/// the confirm prompt; no egg or stat changes here.
	/// </summary>
	public void DoRefund()
	{
		TopodaMenu.RefundAmount = this.CollectTotalCrystals();
		this.refundButton.gameObject.SetActive(false);
		this.ForceClose();
		this.confirmRefundPrompt.OpenWindow();
	}

	public void ConfirmRefundPossible()
	{
		// The button shows only with a positive amount and no respec recorded.
		this.refundButton.gameObject.SetActive(TopodaMenu.RefundAmount > 0 && CrabFile.current.GetInt("SkillRespecs") <= 0);
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	public bool AnythingToRefund()
	{
		return TopodaMenu.RefundAmount > 0;
	}

	/// <summary>
	/// Logs the full price of non-heritage eggs, purchased or not: controlled and normal eggs go
	/// into the first total, passive eggs into the second.
	/// </summary>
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

	public int CollectTotalCrystals()
	{
		// Passive eggs aren't counted. A purchased controlled egg at 5 and a purchased normal egg
		// at 3 give 8; an unpurchased or heritage egg adds nothing.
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

	public void ClearAdaptations()
	{
		// Heritage eggs are reset too; passive eggs are left as they are.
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
