/*
 * Skill-tree refund menu: the refund amount is the tree's cost total, held in a static field that
 * every instance shares. TryRefund either goes through a yes/no prompt or refunds at once.
 * DoRefund unsets each selected skill, adds the amount back as points, hides the refund button and
 * opens the success prompt. Closing the window also clears the tree's unlocks.
 */
using FMODUnity;
using UnityEngine;

public class Menu_MoonSnail : MenuWindow
{
	public override MenuWindow OpenWindow()
	{
		return base.OpenWindow();
	}

	public override void FinishClosing()
	{
		base.FinishClosing();
		this.ClearUnlocks();
	}

	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void TryRefund()
	{
		// An amount of zero or less hides the button. With a prompt assigned, the prompt takes
		// over; without one, the refund runs now and the respec counter is set to 1.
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

	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RefreshRefundButton()
	{
		Menu_MoonSnail.RefundAmount = this.CollectTotalCrystals();
		// The button shows only when there is something to refund and no respec has been recorded.
		this.refundButton.gameObject.SetActive(Menu_MoonSnail.RefundAmount > 0 && CrabFile.current.GetInt("SkillRespecs") <= 0);
		MenuWindow.SelectButtonStatic(this.refundButton);
	}

	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void DoRefund()
	{
		// The amount is taken before the loop below changes any skill.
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

	public int CollectTotalCrystals()
	{
		return this.skillTree.GetCostTotal(true);
	}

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
