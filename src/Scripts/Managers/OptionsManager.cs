/*
 * Holds the game options. The last OptionsManager to wake becomes the shared instance and loads
 * demo mode, the darkness option and the shell popup flag from PlayerPrefs. Demo mode is stored as
 * soon as it is toggled, and the change is announced through onDemoModeChange. The popup flag is
 * written only by Save. Setting toggles are read from PlayerPrefs under the enum member's name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum SETTING { BOING_WOBBLE, MODERN_COLOR_PALLETE }

public class OptionsManager : MonoBehaviour
{
	public enum Platform { PC, Console }
	public enum DarknessOption { VISIBLE, SPOTLIGHTS, BLACKOUT }
	public enum OptionToggle { demoMode }

	public static OptionsManager instance;
	public static OptionsManager main { get { return instance; } }
	/// <summary>
	/// Only the listed runtimes count as Console; any other runtime, the editor included, counts as
	/// PC.
	/// </summary>
	public static Platform platform = Application.platform is RuntimePlatform.PS4 or RuntimePlatform.PS5 or RuntimePlatform.XboxOne or RuntimePlatform.Switch or RuntimePlatform.GameCoreXboxOne or RuntimePlatform.GameCoreXboxSeries ? Platform.Console : Platform.PC;
	public static DarknessOption DarknessOfTheDepths = DarknessOption.VISIBLE;
	public static bool editMode, pictureMode, saveFileCheck;
	public static int player_regularEffects_blacklist = -1;
	public static Action onDemoModeChange;

	public bool demoModeEnabled;
	public bool viewMapScreen;
	// Warn once before a Moon Snail Shell takes the player out of the dream
	public bool showShellerPopup = true;
	public Toggle demoModeToggle;

	public void Awake()
	{
		instance = this;
		UpdateOptionsValues();
	}

	public static bool GetSettingState(SETTING setting)
	{
		// A setting that was never stored reads as on, because the default is 1.
		return PlayerPrefs.GetInt(setting.ToString(), 1) == 1;
	}

	public void ToggleDemoMode()
	{
		demoModeEnabled = !demoModeEnabled;
		PlayerPrefs.SetInt("DemoMode", demoModeEnabled ? 1 : 0);
		onDemoModeChange?.Invoke();
	}

	public void UpdateOptionsValues()
	{
		demoModeEnabled = PlayerPrefs.GetInt("DemoMode", 0) == 1;
		// The stored int maps straight onto DarknessOption, and the default 0 is VISIBLE.
		DarknessOfTheDepths = (DarknessOption)PlayerPrefs.GetInt("DarknessOfTheDepths", 0);
		showShellerPopup = PlayerPrefs.GetInt("ShowShellerPopup", 1) == 1;
	}

	public void Save()
	{
		PlayerPrefs.SetInt("ShowShellerPopup", showShellerPopup ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void UpdateToggleSlider(OptionToggle toggle)
	{
		if (toggle == OptionToggle.demoMode && demoModeToggle != null)
		{
			demoModeToggle.isOn = demoModeEnabled;
		}
	}
}
