using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000069 RID: 105
public class OptionsMenuResolutionOption : OptionsMenuOption
{
	// Token: 0x06000487 RID: 1159 RVA: 0x00025D50 File Offset: 0x00023F50
	public override void SwitchEnum()
	{
		this.UpdateEnumText();
		this.SetEnum();
	}

	// Token: 0x06000488 RID: 1160 RVA: 0x00025D60 File Offset: 0x00023F60
	public override void UpdateEnumText()
	{
		Vector2 vector = Vector2.Scale(new Vector2(320f, 180f), new Vector2((Display.main.systemWidth + 41f) / 320f, (Display.main.systemHeight + 31f) / 180f));
		Resolution currentResolution = UserSettings.GetCurrentResolution((int)Mathf.Max(320f, vector.x), (int)Mathf.Max(180f, vector.y));
		string text = currentResolution.width.ToString() + "x" + currentResolution.height.ToString() + " " + currentResolution.refreshRateRatio.value.ToString("0.##") + "Hz";
		this.enumButtonText.slot1 = text;
		this.enumButtonText.UpdateText();
		foreach (LocalizedText t in Object.FindObjectsOfType<LocalizedText>()) t.UpdateText();
	}
}
