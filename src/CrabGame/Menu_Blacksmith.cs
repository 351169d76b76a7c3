using System.Collections;
using FMODUnity;
using Rewired;
using UnityEngine;

// Token: 0x02000058 RID: 88
public class Menu_Blacksmith : MenuWindow
{
	// Token: 0x170000DA RID: 218
	// (get) Token: 0x060003E1 RID: 993 RVA: 0x000240F4 File Offset: 0x000222F4
	public bool isMaxxed
	{
		get
		{
			return this.blacksmith.lastUnlockIndex >= 2;
		}
	}

	// Token: 0x060003E2 RID: 994 RVA: 0x00024109 File Offset: 0x00022309
	public void BuyForkUpgrade()
	{
		this.blacksmith.OnUpgradePressed();
	}

	// Token: 0x060003E3 RID: 995 RVA: 0x00024116 File Offset: 0x00022316
	public IEnumerator SuccessRoutine()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		if (this.forkPurchase)
		{
			this.forkPurchase.SetActive(true);
		}
		if (!this.isMaxxed)
		{
			if (this.successWindow)
			{
				base.Close();
				this.successWindow.OpenWindow();
			}
			yield break;
		}
		if (this.forkPurchase)
		{
			MenuWindow.SelectButtonStatic(this.forkPurchase.GetComponent<BasicMenuButton>());
		}
		yield break;
	}

	// Token: 0x060003E4 RID: 996 RVA: 0x00024125 File Offset: 0x00022325
	public void OnEnable()
	{
		this.RefreshForkOption();
		EventManager.onGameEvent?.Invoke("active_fork_change");
	}

	// Token: 0x060003E5 RID: 997 RVA: 0x00024137 File Offset: 0x00022337
	public override MenuWindow OpenWindow()
	{
		if (!this.blacksmith.isHoldingUpgradeable || this.isMaxxed)
		{
			return this.failureWindow;
		}
		return base.OpenWindow();
	}

	// Token: 0x060003E6 RID: 998 RVA: 0x00024158 File Offset: 0x00022358
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RefreshForkOption()
	{
		this.replacement.SetActive(PlayerInput.GetPlayerByIndex(0).controllers.GetLastActiveControllerType() == ControllerType.Keyboard);
	}

	public NPC_Blacksmith blacksmith;

	public MenuWindow successWindow;

	public MenuWindow failureWindow;

	public LocalizedText successText;

	public GameObject forkPurchase;

	public GameObject replacement;
}
