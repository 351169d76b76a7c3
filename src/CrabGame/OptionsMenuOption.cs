using System;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000068 RID: 104
public class OptionsMenuOption : MonoBehaviour
{
	// Token: 0x170000E3 RID: 227
	// (get) Token: 0x06000469 RID: 1129 RVA: 0x00025225 File Offset: 0x00023425
	public bool isEnum
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Enum;
		}
	}

	// Token: 0x170000E4 RID: 228
	// (get) Token: 0x0600046A RID: 1130 RVA: 0x00025230 File Offset: 0x00023430
	public bool isSlider
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Slider;
		}
	}

	// Token: 0x170000E5 RID: 229
	// (get) Token: 0x0600046B RID: 1131 RVA: 0x0002523B File Offset: 0x0002343B
	public bool isToggle
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Toggle;
		}
	}

	// Token: 0x170000E6 RID: 230
	// (get) Token: 0x0600046C RID: 1132 RVA: 0x00025246 File Offset: 0x00023446
	public string[] StringValues
	{
		get
		{
			string[] array = UserSettings.allEnumOptions;
			List<string> list = new List<string>();
			foreach (string text in array)
			{
				if (text.EndsWith("Assist"))
				{
					list.Add(text);
				}
			}
			return list.ToArray();
		}
	}

	// Token: 0x0600046D RID: 1133 RVA: 0x0002527C File Offset: 0x0002347C
	public bool indexExists(string s)
	{
		List<string> list = new List<string>(UserSettings.allEnumOptions);
		list.AddRange(UserSettings.allToggleOptions);
		list.AddRange(UserSettings.allSliderOptions);
		foreach (string option in list)
		{
			if (option == s)
			{
				return true;
			}
		}
		return false;
	}

	// Token: 0x0600046E RID: 1134 RVA: 0x000252F4 File Offset: 0x000234F4
	public void Awake()
	{
		this.SaveLast();
	}

	// Token: 0x0600046F RID: 1135 RVA: 0x000252FC File Offset: 0x000234FC
	public void OnEnable()
	{
		this.UpdateUIFromFile();
		if (this.isEnum)
		{
			this.UpdateEnumText();
		}
		if (this.isEnum)
		{
			if (this.enumFill != null)
			{
				this.enumFill.color = ((this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex) ? this.activeEnumColor : Color.white);
			}
			if (this.useActiveEnumColor)
			{
				this.enumButton.GetComponent<SelectMenuButton>().SwitchSelectedColor(this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex);
			}
		}
		if (this.confirmPrompt)
		{
			this.enumButton.GetComponent<BasicMenuButton>().buttonEnabled = true;
			this.enumButton.GetComponentInChildren<LocalizedText>().slot1 = UserSettings.GetPrintableFromString((UserSettings.allEnumOptions.Length > this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex) ? UserSettings.allEnumOptions[this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex] : "");
			this.enumButton.GetComponentInChildren<LocalizedText>().UpdateText();
		}
	}

	// Token: 0x06000470 RID: 1136 RVA: 0x00025430 File Offset: 0x00023630
	public void OnDisable()
	{
		this.SaveLast();
	}

	// Token: 0x06000471 RID: 1137 RVA: 0x00025438 File Offset: 0x00023638
	public static void RefreshAllAssist()
	{
		foreach (OptionsMenuOption optionsMenuOption in OptionsMenuOption.assistOptions)
		{
			if (optionsMenuOption)
			{
				optionsMenuOption.OnEnable();
			}
		}
	}

	// Token: 0x06000472 RID: 1138 RVA: 0x0002548C File Offset: 0x0002368C
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void Init()
	{
		if (ReInput.players.GetPlayer(0).controllers.joystickCount > 0)
		{
			if (ReInput.players.GetPlayer(0).controllers.Joysticks[0].name.ToUpper().Contains("PLAYSTATION"))
			{
				this.RevertEnum();
				if (this.ExcludeOptionOnConsoles)
				{
					base.gameObject.SetActive(false);
				}
			}
			else
			{
				ControllerType lastActiveControllerType = ReInput.players.GetPlayer(0).controllers.GetLastActiveControllerType();
				if (this.ExcludeOptionOnConsoles)
				{
					base.gameObject.SetActive(lastActiveControllerType == ControllerType.Keyboard);
				}
			}
		}
		string text = this.optionIndex;
		if (!(text == "InvertXAimAim"))
		{
			if (!(text == "InvertYAimAim"))
			{
				if (text == "AimStyle")
				{
					UnityEnhancedInputFreeLook.inverty = -1f;
				}
			}
			else
			{
				UnityEnhancedInputFreeLook.inverty = -1f;
			}
		}
		else
		{
			UnityEnhancedInputFreeLook.invertx = -1f;
		}
		if (this.lockBehindFork)
		{
			bool utcUnlocked = GameManager.UtcUnlocked;
			base.gameObject.GetComponent<BasicMenuButton>().buttonEnabled = utcUnlocked;
			this.titleText.color = (utcUnlocked ? Color.white : this.greyColor);
		}
	}

	// Token: 0x06000473 RID: 1139 RVA: 0x000255A4 File Offset: 0x000237A4
	public void Update()
	{
		if (OptionsMenuOption.assistOptions != null && OptionsMenuOption.assistOptions.Contains(this) && this.isEnum && this.currentEnum != this.lastEnum)
		{
			bool isChosenEnum = this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex;
			base.gameObject.GetComponent<BasicMenuButton>().interact.GetComponent<SelectMenuButton>().useSelectedColorToGlow = isChosenEnum;
			base.gameObject.GetComponent<BasicMenuButton>().interact.GetComponent<SelectMenuButton>().SwitchSelectedColor(isChosenEnum);
			this.lastEnum = this.currentEnum;
		}
	}

	// Token: 0x06000474 RID: 1140 RVA: 0x0002564C File Offset: 0x0002384C
	public void OnDestroy()
	{
		if (OptionsMenuOption.assistOptions != null && OptionsMenuOption.assistOptions.Contains(this))
		{
			OptionsMenuOption.assistOptions.Remove(this);
		}
	}

	// Token: 0x06000475 RID: 1141 RVA: 0x0002567C File Offset: 0x0002387C
	public void SetToggle(bool on)
	{
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		this.toggledOn = on;
		if (UserSettings.allToggleOptions.Length > this.toggle.GetComponent<BasicMenuButton>().buttonIndex)
		{
			UserSettings.SetToggle(UserSettings.allToggleOptions[this.toggle.GetComponent<BasicMenuButton>().buttonIndex], on);
		}
		else
		{
			Debug.Log("toggleName[j] " + this.toggle.GetComponent<BasicMenuButton>().buttonIndex.ToString() + " exceeds array length " + UserSettings.allToggleOptions.Length.ToString());
		}
		if (this.optionIndex == "MenuMusicToggle")
		{
			AudioManager.instance.menuBGMusicEvent.setPaused(!on);
		}
		this.lastEnum = -1;
		this.SetToCustom();
	}

	// Token: 0x06000476 RID: 1142 RVA: 0x00025756 File Offset: 0x00023956
	public void SetSlider(float f)
	{
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		UserSettings.SetSlider(this.optionIndex, f);
		AudioManager.UpdateVolume(this.optionIndex);
		this.UpdateSliderText();
		this.SetToCustom();
	}

	// Token: 0x06000477 RID: 1143 RVA: 0x00025774 File Offset: 0x00023974
	public void SetEnum()
	{
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		this.currentEnum = this.enumButton.GetComponent<BasicMenuButton>().buttonIndex;
		if (this.currentEnum >= this.enumOptions.Length)
		{
			this.currentEnum = 0;
		}
		UserSettings.SetEnum(this.optionIndex, this.enumOptions[this.currentEnum]);
		this.UpdateEnumText();
		this.RefreshConfirmButton();
		this.SetToCustom();
	}

	// Token: 0x06000478 RID: 1144 RVA: 0x000257F5 File Offset: 0x000239F5
	public void SaveLastAllEnum()
	{
		UserSettings.SaveLastAllEnum();
	}

	// Token: 0x06000479 RID: 1145 RVA: 0x0002581E File Offset: 0x00023A1E
	public virtual void SwitchEnum()
	{
		this.lastEnum = -1;
	}

	// Token: 0x0600047A RID: 1146 RVA: 0x00025828 File Offset: 0x00023A28
	public void UpdateEnum()
	{
		BasicMenuButton basicMenuButton = this.enumButton.GetComponent<BasicMenuButton>();
		basicMenuButton.StartSwitchEnum();
		if (basicMenuButton.buttonIndex == 0)
		{
			basicMenuButton.buttonIndex = this.enumOptions.Length;
		}
		if (basicMenuButton.buttonIndex >= this.enumOptions.Length + 1)
		{
			basicMenuButton.buttonIndex = 1;
		}
		this.SetEnum();
		this.lastEnum = -1;
	}

	// Token: 0x0600047B RID: 1147 RVA: 0x00025884 File Offset: 0x00023A84
	public virtual void UpdateEnumText()
	{
		string printableFromString = UserSettings.GetPrintableFromString(this.enumOptions[this.currentEnum]);
		this.enumButtonText.slot1 = printableFromString;
		this.enumButtonText.UpdateText();
		foreach (LocalizedText t in UnityEngine.Object.FindObjectsOfType<LocalizedText>()) t.UpdateText();
	}

	// Token: 0x0600047C RID: 1148 RVA: 0x000258CC File Offset: 0x00023ACC
	public void UpdateSliderText()
	{
		if (this.displayAsPercentage)
		{
			this.sliderValueText.text = Mathf.RoundToInt(this.percentageMultiplier * UserSettings.GetSlider(this.optionIndex)).ToString("0");
			return;
		}
		this.sliderValueText.text = UserSettings.GetSlider(this.optionIndex).ToString("0.00");
	}

	// Token: 0x0600047D RID: 1149 RVA: 0x00025930 File Offset: 0x00023B30
	public void SetToCustom()
	{
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		if (this.ExcludeOptionOnConsoles && ReInput.players.GetPlayer(0).controllers.joystickCount > 0 && ReInput.players.GetPlayer(0).controllers.Joysticks[0].name.ToUpper().Contains("PLAYSTATION"))
		{
			return;
		}
		UserSettings.SetPreset("Custom");
		int enumIndex = UserSettings.GetEnumIndex(UserSettings.GetString("UIPreset"));
		OptionsMenuOption[] componentsInChildren = base.GetComponentInParent<AutoPopulatedList>().GetComponentsInChildren<OptionsMenuOption>();
		OptionsMenuOption.settingPreset = true;
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enumButton.GetComponent<BasicMenuButton>().buttonIndex = enumIndex;
			componentsInChildren[i].UpdateEnum();
		}
		OptionsMenuOption.settingPreset = false;
	}

	// Token: 0x0600047E RID: 1150 RVA: 0x000259F9 File Offset: 0x00023BF9
	public static void UpdatePresetUIFromFile()
	{
		foreach (OptionsMenuOption optionsMenuOption in Resources.FindObjectsOfTypeAll<OptionsMenuOption>())
		{
			optionsMenuOption.UpdateUIFromFile();
		}
	}

	// Token: 0x0600047F RID: 1151 RVA: 0x00025A30 File Offset: 0x00023C30
	public void UpdateUIFromFile()
	{
		OptionsMenuOption.settingPreset = true;
		switch (this.optionType)
		{
		case OptionsMenuOption.OPTIONTYPE.Toggle:
		{
			this.toggle.isOn = UserSettings.GetToggle(this.optionIndex);
			if (!this.togglePip)
			{
				break;
			}
			BasicMenuButton component = this.toggle.GetComponent<BasicMenuButton>();
			Vector2 vector = new Vector2(0f, (float)(component.buttonIndex * -100));
			if (!this.toggle.isOn)
			{
				vector -= new Vector2(50f, 0f);
			}
			this.togglePip.DOSizeDelta(vector, 0.3f, false).SetEase(Ease.InOutBack).SetUpdate(true);
			break;
		}
		case OptionsMenuOption.OPTIONTYPE.Slider:
			this.slider.value = UserSettings.GetSlider(this.optionIndex);
			this.UpdateSliderText();
			break;
		case OptionsMenuOption.OPTIONTYPE.Enum:
			this.currentEnum = Mathf.Max(0, Array.IndexOf(this.enumOptions, UserSettings.GetEnum(this.optionIndex)));
			this.UpdateEnumText();
			break;
		}
		if (this.enumFill != null)
		{
			this.enumFill.color = ((this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex) ? this.activeEnumColor : Color.white);
		}
		if (this.useActiveEnumColor)
		{
			this.enumButton.GetComponent<SelectMenuButton>().SwitchSelectedColor(this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex);
		}
		if (this.isEnum)
		{
			int step = this.enumButton.GetComponent<BasicMenuButton>().step;
			this.enumButton.GetComponent<BasicMenuButton>().buttonIndex = this.currentEnum;
			for (int i = 0; i < this.currentEnum; i += step)
			{
				this.enumButton.GetComponent<BasicMenuButton>().MoveNext();
			}
		}
		if (this.confirmPrompt)
		{
			this.enumButton.GetComponent<BasicMenuButton>().buttonEnabled = true;
			this.RefreshConfirmButton();
		}
		OptionsMenuOption.settingPreset = false;
	}

	// Token: 0x06000480 RID: 1152 RVA: 0x00025C20 File Offset: 0x00023E20
	[ContextMenu("Debug Toggle True")]
	public void TestToggle()
	{
		UserSettings.SetToggle(UserSettings.allToggleOptions[this.toggle.GetComponent<BasicMenuButton>().buttonIndex], true);
	}

	// Token: 0x06000481 RID: 1153 RVA: 0x00025C58 File Offset: 0x00023E58
	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RevertEnum()
	{
		this.UpdateUIFromFile();
	}

	// Token: 0x06000482 RID: 1154 RVA: 0x00025C60 File Offset: 0x00023E60
	public void SaveLast()
	{
		this.lastEnum = this.currentEnum;
	}

	// Token: 0x06000483 RID: 1155 RVA: 0x00025C70 File Offset: 0x00023E70
	public void RefreshConfirmButton()
	{
		this.enumButton.GetComponent<BasicMenuButton>().buttonEnabled = !(((UserSettings.allEnumOptions.Length > this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex) ? UserSettings.allEnumOptions[this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex] : "") == UserSettings.GetEnum(this.optionIndex));
		this.enumButton.GetComponentInChildren<LocalizedText>().slot1 = UserSettings.GetPrintableFromString((UserSettings.allEnumOptions.Length > this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex) ? UserSettings.allEnumOptions[this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex] : "");
		this.enumButton.GetComponentInChildren<LocalizedText>().UpdateText();
	}

	// Token: 0x06000484 RID: 1156 RVA: 0x00025D18 File Offset: 0x00023F18
	public void OpenConfirm()
	{
		this.SaveLast();
	}

	// Token: 0x040002D8 RID: 728
	public static List<OptionsMenuOption> assistOptions = new List<OptionsMenuOption>();

	// Token: 0x040002D9 RID: 729
	public Toggle toggle;

	// Token: 0x040002DA RID: 730
	public Slider slider;

	// Token: 0x040002DB RID: 731
	public Button enumButton;

	// Token: 0x040002DC RID: 732
	public bool isAssistMode;

	// Token: 0x040002DD RID: 733
	public bool lockBehindFork;

	// Token: 0x040002DE RID: 734
	[NaughtyAttributes.ShowIf("lockBehindFork")]
	public TextMeshProUGUI titleText;

	// Token: 0x040002DF RID: 735
	[NaughtyAttributes.ShowIf("lockBehindFork")]
	public Color greyColor;

	// Token: 0x040002E0 RID: 736
	[NaughtyAttributes.DropdownAttribute("StringValues")]
	public string optionIndex;

	// Token: 0x040002E1 RID: 737
	public bool setFromCode;

	// Token: 0x040002E2 RID: 738
	[NaughtyAttributes.ShowIf("isEnum")]
	public LocalizedText enumButtonText;

	// Token: 0x040002E3 RID: 739
	[NaughtyAttributes.ShowIf("isEnum")]
	public string[] enumOptions;

	// Token: 0x040002E4 RID: 740
	[NaughtyAttributes.ShowIf("isEnum")]
	public bool isLanguage;

	// Token: 0x040002E5 RID: 741
	[NaughtyAttributes.ShowIf("isSlider")]
	public TextMeshProUGUI sliderValueText;

	// Token: 0x040002E6 RID: 742
	[NaughtyAttributes.ShowIf("isSlider")]
	public bool displayAsPercentage;

	// Token: 0x040002E7 RID: 743
	[NaughtyAttributes.ShowIf("isSlider")]
	public int percentageMultiplier;

	// Token: 0x040002E8 RID: 744
	public int currentEnum;

	// Token: 0x040002E9 RID: 745
	public int lastEnum;

	// Token: 0x040002EA RID: 746
	public bool ExcludeOptionOnConsoles;

	// Token: 0x040002EB RID: 747
	[SerializeField]
	[NaughtyAttributes.ReadOnly]
	public OptionsMenuOption.OPTIONTYPE optionType;

	// Token: 0x040002EC RID: 748
	[NaughtyAttributes.ShowIf("isEnum")]
	public Color activeEnumColor;

	// Token: 0x040002ED RID: 749
	[NaughtyAttributes.ShowIf("isEnum")]
	public bool useActiveEnumColor;

	// Token: 0x040002EE RID: 750
	[NaughtyAttributes.ShowIf("isEnum")]
	public Image enumFill;

	// Token: 0x040002EF RID: 751
	[NaughtyAttributes.ShowIf("isToggle")]
	public RectTransform togglePip;

	// Token: 0x040002F0 RID: 752
	public bool toggledOn;

	// Token: 0x040002F1 RID: 753
	public static bool settingPreset;

	// Token: 0x040002F2 RID: 754
	[NaughtyAttributes.ShowIf("isEnum")]
	public bool confirmPrompt;

	// Token: 0x040002F3 RID: 755
	[NaughtyAttributes.ShowIf("isEnum")]
	public ButtonFlag confirmButton;

	// Token: 0x020006A2 RID: 1698
	public enum OPTIONTYPE
	{
		// Token: 0x0400453D RID: 17725
		NONE,
		// Token: 0x0400453E RID: 17726
		Toggle,
		// Token: 0x0400453F RID: 17727
		Slider,
		// Token: 0x04004540 RID: 17728
		Enum
	}
}
