using System;
using System.Collections;
using FMODUnity;
using UnityEngine;

// Token: 0x0200005F RID: 95
public class Menu_PassengerTraining : MenuWindow
{
	// Token: 0x0600040A RID: 1034 RVA: 0x0002436C File Offset: 0x0002256C
	[NaughtyAttributes.Button("Align Button", NaughtyAttributes.EButtonEnableMode.Always)]
	public void AlignButtonsWithData()
	{
		int num = 0;
		StowawayUpgradeData[] upgradeData = StowawayUpgradeData.upgradeData;
		for (int i = 0; i < upgradeData.Length; i++)
		{
			if (upgradeData[i].type != StowawayUpgradeData.Type.ActionSquareNull)
			{
				if (!(this.buttons[num].action == upgradeData[i].type))
				{
					Debug.Log(this.buttons[num].action + " not matching upgradeData " + upgradeData[i].type.ToString());
					Debug.Log("Swaped " + this.buttons[num].action.ToString() + " with " + this.buttons[num + 1].action.ToString());
					PassengerTrainingButton passengerTrainingButton = this.buttons[num];
					this.buttons[num] = this.buttons[num + 1];
					this.buttons[num + 1] = passengerTrainingButton;
				}
				num++;
			}
		}
	}

	// Token: 0x0600040B RID: 1035 RVA: 0x0002445C File Offset: 0x0002265C
	public void RefreshButtonCosts()
	{
		PassengerTrainingButton[] array = this.buttons;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].RefreshCost();
		}
	}

	// Token: 0x0600040C RID: 1036 RVA: 0x00024484 File Offset: 0x00022684
	[NaughtyAttributes.Button("Find Buttons", NaughtyAttributes.EButtonEnableMode.Always)]
	public void FindButtons()
	{
		this.buttons = base.GetComponentsInChildren<PassengerTrainingButton>(true);
	}

	// Token: 0x0600040D RID: 1037 RVA: 0x00024493 File Offset: 0x00022693
	public override IEnumerator CustomOpenRoutine()
	{
		this.RefreshButtonCosts();
		if (Input.GetJoystickNames().Length == 0)
		{
			MenuWindow.SelectButtonStatic(this.buttons[this.buttons.Length - 1].GetComponent<BasicMenuButton>());
		}
		else
		{
			MenuWindow.SelectButtonStatic(this.buttons[0].GetComponent<BasicMenuButton>());
		}
		yield return null;
		yield break;
	}

	public MenuWindow menuPrefab;

	public PassengerTrainingButton[] buttons;
}
