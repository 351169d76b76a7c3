/*
 * Enum option whose label shows a resolution chosen from the display size instead of an enum name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuResolutionOption : OptionsMenuOption
{
	public override void SwitchEnum()
	{
		this.UpdateEnumText();
		this.SetEnum();
	}

	public override void UpdateEnumText()
	{
		// Scaling (320, 180) by these ratios gives (systemWidth + 41, systemHeight + 31), so a
		// 1920x1080 display asks for 1961x1111; 320x180 is the minimum passed on.
		Vector2 vector = Vector2.Scale(new Vector2(320f, 180f), new Vector2((Display.main.systemWidth + 41f) / 320f, (Display.main.systemHeight + 31f) / 180f));
		Resolution currentResolution = UserSettings.GetCurrentResolution((int)Mathf.Max(320f, vector.x), (int)Mathf.Max(180f, vector.y));
		string text = currentResolution.width.ToString() + "x" + currentResolution.height.ToString() + " " + currentResolution.refreshRateRatio.value.ToString("0.##") + "Hz";
		this.enumButtonText.slot1 = text;
		this.enumButtonText.UpdateText();
		foreach (LocalizedText t in Object.FindObjectsOfType<LocalizedText>()) t.UpdateText();
	}
}
