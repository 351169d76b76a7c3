/*
 * Blacksmith upgrade menu that opens only when the blacksmith holds something upgradeable and the
 * unlock index is below 2; otherwise the caller gets the failure window instead. After a purchase,
 * SuccessRoutine shows the fork purchase object, then either hands over to the success window or,
 * once maxed, selects the fork purchase button.
 */
using System.Collections;
using FMODUnity;
using Rewired;
using UnityEngine;

public class Menu_Blacksmith : MenuWindow
{
	public bool isMaxxed
	{
		get
		{
			return this.blacksmith.lastUnlockIndex >= 2;
		}
	}

	public void BuyForkUpgrade()
	{
		this.blacksmith.OnUpgradePressed();
	}

	public IEnumerator SuccessRoutine()
	{
		// A realtime wait, so the half-second delay still passes while the time scale is zero.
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

	public void OnEnable()
	{
		this.RefreshForkOption();
		EventManager.onGameEvent?.Invoke("active_fork_change");
	}

	public override MenuWindow OpenWindow()
	{
		// The failure window is only returned here, not opened.
		if (!this.blacksmith.isHoldingUpgradeable || this.isMaxxed)
		{
			return this.failureWindow;
		}
		return base.OpenWindow();
	}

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
