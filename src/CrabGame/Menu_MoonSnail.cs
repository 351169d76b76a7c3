using FMODUnity;
using UnityEngine;

// Token: 0x0200005E RID: 94
public class Menu_MoonSnail : MenuWindow
{
	// Token: 0x06000403 RID: 1027 RVA: 0x00024220 File Offset: 0x00022420
	public override MenuWindow OpenWindow()
	{
		return base.OpenWindow();
	}

	// Token: 0x06000404 RID: 1028 RVA: 0x00024251 File Offset: 0x00022451
	public override void FinishClosing()
	{
		base.FinishClosing();
		this.ClearUnlocks();
	}

	// Token: 0x06000405 RID: 1029 RVA: 0x00024260 File Offset: 0x00022460
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void TryRefund()
	{
		Menu_MoonSnail.RefundAmount = this.CollectTotalCrystals();
		this.refundButton.gameObject.SetActive(Menu_MoonSnail.RefundAmount > 0);
		if (Menu_MoonSnail.RefundAmount > 0 && this.tryPrompt)
		{
			this.Close();
			this.tryPrompt.OpenWindow();
			return;
		}
		if (Menu_MoonSnail.RefundAmount > 0)
		{
			this.DoRefund();
			CrabFile.current.SetInt("SkillRespecs", 1);
			return;
		}
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	// Token: 0x06000406 RID: 1030 RVA: 0x000242F0 File Offset: 0x000224F0
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RefreshRefundButton()
	{
		Menu_MoonSnail.RefundAmount = this.CollectTotalCrystals();
		this.refundButton.gameObject.SetActive(Menu_MoonSnail.RefundAmount > 0 && CrabFile.current.GetInt("SkillRespecs") <= 0);
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	// Token: 0x06000407 RID: 1031 RVA: 0x00024323 File Offset: 0x00022523
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void DoRefund()
	{
		Menu_MoonSnail.RefundAmount = this.CollectTotalCrystals();
		// The tree's skills are unlearned and their points given back
		foreach (SkillTreeButtonFlag button in this.skillTree.buttons)
		{
			foreach (SkillTreeData data in button.selectedData)
			{
				data.SetSkill(data.skill, false);
			}
		}
		StatManager.instance.AdjustStat(StatManager.StatType.NEYMPOINTS, Menu_MoonSnail.RefundAmount, true);
		this.refundButton.gameObject.SetActive(false);
		this.Close();
		this.succeedRefundPrompt.OpenWindow();
	}

	// Token: 0x06000408 RID: 1032 RVA: 0x0002434E File Offset: 0x0002254E
	public int CollectTotalCrystals()
	{
		return this.skillTree.GetCostTotal(true);
	}

	// Token: 0x06000409 RID: 1033 RVA: 0x0002435C File Offset: 0x0002255C
	public void ClearUnlocks()
	{
		this.skillTree.ClearUnlocks();
	}

	public static int RefundAmount;

	[NaughtyAttributes.BoxGroup("Refund")]
	public ButtonFlag refundButton;

	[NaughtyAttributes.BoxGroup("Refund")]
	public YesNoMenuWindow tryPrompt;

	[NaughtyAttributes.BoxGroup("Refund")]
	public MenuWindow succeedRefundPrompt;

	[NaughtyAttributes.BoxGroup("Refund")]
	public MenuWindow denyRefundPrompt;

	public SkillTreeWindow skillTree;
}
