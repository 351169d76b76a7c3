/*
 * One options-menu row, bound to the setting named by optionIndex and typed as a toggle, slider or
 * enum. UpdateUIFromFile reads the stored value into the widget. SetToggle, SetSlider and SetEnum
 * write user changes to UserSettings and then call SetToCustom, which switches the preset to
 * Custom and realigns the enum buttons of the sibling options. The static settingPreset flag,
 * shared by all instances, makes those setters return early while code is applying values, so
 * loading doesn't write back or recurse.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuOption : MonoBehaviour
{
	public bool isEnum
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Enum;
		}
	}

	public bool isSlider
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Slider;
		}
	}

	public bool isToggle
	{
		get
		{
			return this.optionType == OptionsMenuOption.OPTIONTYPE.Toggle;
		}
	}

	/// <summary>
	/// Inspector dropdown source for optionIndex: the enum option names that end in Assist, in
	/// stored order.
	/// </summary>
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

	public void Awake()
	{
		this.SaveLast();
	}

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
			// The label shows the printable form of the enum option at the confirm button's index,
			// or of an empty string when that index is past the array.
			this.enumButton.GetComponentInChildren<LocalizedText>().slot1 = UserSettings.GetPrintableFromString((UserSettings.allEnumOptions.Length > this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex) ? UserSettings.allEnumOptions[this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex] : "");
			this.enumButton.GetComponentInChildren<LocalizedText>().UpdateText();
		}
	}

	public void OnDisable()
	{
		this.SaveLast();
	}

	/// <summary>
	/// Re-runs OnEnable on each tracked option, skipping destroyed ones, so their values and
	/// colours are reloaded from settings.
	/// </summary>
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

	/// <summary>
	/// With a joystick whose name contains the checked console name, the value is reloaded and an
	/// excluded option is hidden. With any other joystick, an excluded option stays visible only
	/// while the keyboard was used last. Without a joystick nothing is hidden. The invert options
	/// then set a free-look axis factor to -1 by name alone, whatever the stored value: the X name
	/// sets invertx, and the Y name and AimStyle set inverty.
	/// </summary>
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
			// Fork-locked options can be pressed and show a white title only while
			// GameManager.UtcUnlocked is true; otherwise the title is grey.
			bool utcUnlocked = GameManager.UtcUnlocked;
			base.gameObject.GetComponent<BasicMenuButton>().buttonEnabled = utcUnlocked;
			this.titleText.color = (utcUnlocked ? Color.white : this.greyColor);
		}
	}

	public void Update()
	{
		// Only tracked enum options are restyled, and only once per change, because lastEnum then
		// catches up with currentEnum. Setting lastEnum to -1 elsewhere forces one more pass.
		if (OptionsMenuOption.assistOptions != null && OptionsMenuOption.assistOptions.Contains(this) && this.isEnum && this.currentEnum != this.lastEnum)
		{
			bool isChosenEnum = this.currentEnum == this.enumButton.GetComponent<BasicMenuButton>().buttonIndex;
			base.gameObject.GetComponent<BasicMenuButton>().interact.GetComponent<SelectMenuButton>().useSelectedColorToGlow = isChosenEnum;
			base.gameObject.GetComponent<BasicMenuButton>().interact.GetComponent<SelectMenuButton>().SwitchSelectedColor(isChosenEnum);
			this.lastEnum = this.currentEnum;
		}
	}

	public void OnDestroy()
	{
		if (OptionsMenuOption.assistOptions != null && OptionsMenuOption.assistOptions.Contains(this))
		{
			OptionsMenuOption.assistOptions.Remove(this);
		}
	}

	public void SetToggle(bool on)
	{
		// Skipped while settingPreset is set, so assignments made by UpdateUIFromFile or
		// SetToCustom don't write back.
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		this.toggledOn = on;
		// The setting name comes from the toggle button's index into allToggleOptions, not from
		// optionIndex; an index past the array only logs.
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

	public void SetEnum()
	{
		if (OptionsMenuOption.settingPreset)
		{
			return;
		}
		// The button's index picks the option; any index at or past the end of the array becomes
		// 0.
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

	public void SaveLastAllEnum()
	{
		UserSettings.SaveLastAllEnum();
	}

	public virtual void SwitchEnum()
	{
		this.lastEnum = -1;
	}

	/// <summary>
	/// Wraps the button's index into 1..Length before SetEnum, which then maps Length to 0. With
	/// three options, index 0 becomes 3 and then option 0, index 4 becomes 1, and indexes 1 and 2
	/// stay as they are. Inside SetToCustom, SetEnum returns early, so only the wrap and the
	/// lastEnum reset take effect.
	/// </summary>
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

	public virtual void UpdateEnumText()
	{
		string printableFromString = UserSettings.GetPrintableFromString(this.enumOptions[this.currentEnum]);
		this.enumButtonText.slot1 = printableFromString;
		this.enumButtonText.UpdateText();
		// Every active LocalizedText in the scene is refreshed, not only this option's label.
		foreach (LocalizedText t in UnityEngine.Object.FindObjectsOfType<LocalizedText>()) t.UpdateText();
	}

	public void UpdateSliderText()
	{
		// With a multiplier of 100, a stored 0.75 shows as 75; without percentage display it shows
		// as 0.75.
		if (this.displayAsPercentage)
		{
			this.sliderValueText.text = Mathf.RoundToInt(this.percentageMultiplier * UserSettings.GetSlider(this.optionIndex)).ToString("0");
			return;
		}
		this.sliderValueText.text = UserSettings.GetSlider(this.optionIndex).ToString("0.00");
	}

	/// <summary>
	/// Runs after each user change. A console-excluded option on a console joystick leaves the
	/// preset alone. Otherwise the preset becomes Custom and every sibling's enum button gets the
	/// UIPreset's enum index. settingPreset stays true across the loop, so the siblings' SetEnum
	/// calls return early instead of writing settings or calling back in here. Each sibling needs
	/// an enumButton.
	/// </summary>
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

	public static void UpdatePresetUIFromFile()
	{
		foreach (OptionsMenuOption optionsMenuOption in Resources.FindObjectsOfTypeAll<OptionsMenuOption>())
		{
			optionsMenuOption.UpdateUIFromFile();
		}
	}

	/// <summary>
	/// settingPreset is held for the whole method, so setter methods reached from the widget
	/// assignments return early.
	/// </summary>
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
			// The pip's height is -100 for each button index, and its width drops by 50 when off:
			// index 1 while off gives (-50, -100). The tween runs on unscaled time.
			Vector2 vector = new Vector2(0f, component.buttonIndex * -100);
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
			// A stored value that isn't in enumOptions makes IndexOf return -1, which is clamped
			// to option 0.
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
			// The button is advanced currentEnum / step times, rounded up: currentEnum 4 with step
			// 2 gives two MoveNext calls.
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

	[ContextMenu("Debug Toggle True")]
	public void TestToggle()
	{
		UserSettings.SetToggle(UserSettings.allToggleOptions[this.toggle.GetComponent<BasicMenuButton>().buttonIndex], true);
	}

	[NaughtyAttributes.Button(null, NaughtyAttributes.EButtonEnableMode.Always)]
	public void RevertEnum()
	{
		this.UpdateUIFromFile();
	}

	public void SaveLast()
	{
		this.lastEnum = this.currentEnum;
	}

	/// <summary>
	/// The enum button is disabled while the option at the confirm button's index equals the stored
	/// value, and its label shows that option's printable name.
	/// </summary>
	public void RefreshConfirmButton()
	{
		string confirmOption = (UserSettings.allEnumOptions.Length > this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex) ? UserSettings.allEnumOptions[this.confirmButton.GetComponent<BasicMenuButton>().buttonIndex] : "";
		this.enumButton.GetComponent<BasicMenuButton>().buttonEnabled = !(confirmOption == UserSettings.GetEnum(this.optionIndex));
		this.enumButton.GetComponentInChildren<LocalizedText>().slot1 = UserSettings.GetPrintableFromString(confirmOption);
		this.enumButton.GetComponentInChildren<LocalizedText>().UpdateText();
	}

	public void OpenConfirm()
	{
		this.SaveLast();
	}

	public static List<OptionsMenuOption> assistOptions = new List<OptionsMenuOption>();

	public Toggle toggle;

	public Slider slider;

	public Button enumButton;

	public bool isAssistMode;

	public bool lockBehindFork;

	[NaughtyAttributes.ShowIf("lockBehindFork")]
	public TextMeshProUGUI titleText;

	[NaughtyAttributes.ShowIf("lockBehindFork")]
	public Color greyColor;

	[NaughtyAttributes.DropdownAttribute("StringValues")]
	public string optionIndex;

	public bool setFromCode;

	[NaughtyAttributes.ShowIf("isEnum")]
	public LocalizedText enumButtonText;

	[NaughtyAttributes.ShowIf("isEnum")]
	public string[] enumOptions;

	[NaughtyAttributes.ShowIf("isEnum")]
	public bool isLanguage;

	[NaughtyAttributes.ShowIf("isSlider")]
	public TextMeshProUGUI sliderValueText;

	[NaughtyAttributes.ShowIf("isSlider")]
	public bool displayAsPercentage;

	[NaughtyAttributes.ShowIf("isSlider")]
	public int percentageMultiplier;

	public int currentEnum;

	/// <summary>
	/// Set to -1 to make Update restyle on its next run.
	/// </summary>
	public int lastEnum;

	public bool ExcludeOptionOnConsoles;

	[SerializeField]
	[NaughtyAttributes.ReadOnly]
	public OptionsMenuOption.OPTIONTYPE optionType;

	[NaughtyAttributes.ShowIf("isEnum")]
	public Color activeEnumColor;

	[NaughtyAttributes.ShowIf("isEnum")]
	public bool useActiveEnumColor;

	[NaughtyAttributes.ShowIf("isEnum")]
	public Image enumFill;

	[NaughtyAttributes.ShowIf("isToggle")]
	public RectTransform togglePip;

	public bool toggledOn;

	/// <summary>
	/// Guard shared by all options: while it is true, the setters and SetToCustom return at once.
	/// </summary>
	public static bool settingPreset;

	[NaughtyAttributes.ShowIf("isEnum")]
	public bool confirmPrompt;

	[NaughtyAttributes.ShowIf("isEnum")]
	public ButtonFlag confirmButton;

	public enum OPTIONTYPE
	{
		NONE,
		Toggle,
		Slider,
		Enum
	}
}
