/*
 * Passenger training menu that keeps its buttons in the same order as the upgrade data, refreshes
 * their costs when it opens, and picks the first selection by input type.
 */
using System;
using System.Collections;
using FMODUnity;
using UnityEngine;

public class Menu_PassengerTraining : MenuWindow
{
	[NaughtyAttributes.Button("Align Button", NaughtyAttributes.EButtonEnableMode.Always)]
	public void AlignButtonsWithData()
	{
		// num counts only the entries that aren't ActionSquareNull, so button num pairs with the
		// num-th real entry. On a mismatch the button is swapped with the next one. With entries
		// A,B and buttons B,A, the result is A,B. A mismatch at num needs a button at num + 1.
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

	public void RefreshButtonCosts()
	{
		PassengerTrainingButton[] array = this.buttons;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].RefreshCost();
		}
	}

	[NaughtyAttributes.Button("Find Buttons", NaughtyAttributes.EButtonEnableMode.Always)]
	public void FindButtons()
	{
		this.buttons = base.GetComponentsInChildren<PassengerTrainingButton>(true);
	}

	public override IEnumerator CustomOpenRoutine()
	{
		this.RefreshButtonCosts();
		// With no joystick names reported, the last button is selected; otherwise the first.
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
