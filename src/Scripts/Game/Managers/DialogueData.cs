/*
 * Holds dialogue defaults and two arrays of character entries as a ScriptableObject reached
 * through the static _s. GetCharacterByName resolves a speaker name. A few names get a freshly
 * built entry with a hard-coded tint and display string. Other names are searched in
 * characterData, then sideCharacterData, falling back to the first main character.
 * DialogueCharacterData then maps portrait names and indices to sprites.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(menuName = "Game Data/Settings Files/DialogueData")]
public class DialogueData : ScriptableObject
{
	public string defaultTextBloop;
	public float defaultBloopDelay;
	public List<Sprite> additionalGenericPortraits;
	[SerializeField]
	public DialogueCharacterData[] characterData;
	[SerializeField]
	public DialogueCharacterData[] sideCharacterData;

	public static bool initialized = false;
	public void copy()
	{
		initialized = true;
	}

	public static DialogueData _s;
	[ShowNativeProperty]
	public static DialogueData data => DialogueData._s;

	/// <summary>
	/// First thing on start, try to load dialogueData if present.
	/// </summary>
	public static void TryInitDialogueData()
	{
		// data returns _s, so this throws if no asset has been assigned; copy only raises the
		// initialized flag.
		data.copy();
	}

	public DialogueCharacterData GetCharacterByName(string name)
	{
		// NullName maps to the first main character's name and SecretCharacter to "???". Either
		// result then goes through the lookup below like any other name.
		if (name == DialogueCharacterController.NullName)
		{
			name = characterData[0].name;
		}

		if (name == DialogueCharacterController.SecretCharacter) name = "???";

		DialogueCharacterData character = new DialogueCharacterData(); ;

		switch (name)
		{
			case DialogueCharacterController.iridiniNoodlers:
				character.name = DialogueCharacterController.iridiniNoodlers;
				character.displayName = "signs.tingFingRepairLady";
				character.textBoxTint = Color.grey;
				character.noPortrait = true;
				break;
			case DialogueCharacterController.formajiNakanomi:
				character.name = DialogueCharacterController.formajiNakanomi;
				character.displayName = "signs.FormajiNakanomi";
				character.textBoxTint = new Color(0.951f, 0.678f, 0.243f);
				break;

			case DialogueCharacterController.akuteshiKukoriTheFourth:
				character.name = DialogueCharacterController.akuteshiKukoriTheFourth;
				character.displayName = "signs.AkuteshiKukoriTheFourth";
				character.textBoxTint = new Color(0.974f, 0.186f, 0.411f);
				break;

			// Thieves
			case DialogueCharacterController.grungusMcglerg:
				character.name = DialogueCharacterController.grungusMcglerg;
				character.displayName = "signs.GrungusMcglerg";
				character.textBoxTint = new Color(0.223f, 0.381f, 1f);
				break;

			case DialogueCharacterController.xeenaMinooth:
				character.name = DialogueCharacterController.xeenaMinooth;
				character.displayName = "signs.XeenaMinooth";
				character.textBoxTint = new Color(0.974f, 0.186f, 0.411f);
				break;
			case DialogueCharacterController.joshua:
				character.name = DialogueCharacterController.joshua;
				character.displayName = "Joshua";
				character.textBoxTint = new Color(74 / 255f, 74 / 255f, 74 / 255f);
				break;
			case DialogueCharacterController.ratTheif:
			// Both names resolve to one entry stored under the ratTheif name.
			case DialogueCharacterController.eric_theOrange:
				character.name = DialogueCharacterController.ratTheif;
				character.displayName = "signs.RatTheif";
				character.textBoxTint = new Color(1, 0, 0);
				break;

			default:
				// Find returns null when nothing matches, which lets the search fall through to
				// sideCharacterData and then to characterData[0]. An empty characterData makes
				// that last step throw.
				character = characterData.ToList().Find(data => data.name == name);
				if (character != null) break;

				character = sideCharacterData.ToList().Find(data => data.name == name);
				if (character != null) break;

				Debug.Log("No character exists by the name of: " + name + " \n assigning to default");
				character = characterData[0];
				break;
		}

		return character;
	}

	[Button("Alphabetize")]
	public void Alphabetize()
	{
		// Both arrays are sorted by the raw displayName string, not by name or by the localized
		// result.
		sideCharacterData = sideCharacterData.OrderBy(t => t.displayName).ToArray();

		characterData = characterData.OrderBy(t => t.displayName).ToArray();
	}
}

[System.Serializable]
public class DialogueCharacterData
{
	[SerializeField]
	public string name;

	[Localized] public string displayName;
	public string defaultTextBloop;
	public bool noPortrait;
	public Sprite defaultPortrait;
	public DialogueCharacterPortrait[] portraits;
	public Color textBoxTint;

	public Sprite GetPortraitByName(string name)
	{
		// The literal "Default" returns defaultPortrait without searching. Unmatched names also
		// fall back to it, after a warning.
		if (name == "Default")
		{
			return defaultPortrait;
		}

		foreach (DialogueCharacterPortrait port in portraits)
		{
			if (port.name == name) return port.portrait;
		}

		Debug.LogWarning("Portrait name " + name + " not found. Assigning default portrait");
		return defaultPortrait;
	}

	public Sprite GetPortraitByIndex(int index)
	{
		return portraits[index].portrait;
	}

	public int GetPortraitIndexByName(string name)
	{
		// Returns the position of the first matching portrait, or 0 with a warning when none
		// match, so a miss looks the same as the first entry.
		int index = 0;
		foreach (DialogueCharacterPortrait port in portraits)
		{
			if (port.name == name) return index;
			index++;
		}

		Debug.LogWarning("Portrait name " + name + " not found. Assigning default portrait");
		return 0;
	}

	public string GetPortraitNameByIndex(int index)
	{
		return portraits[index].name;
	}

	public Sprite GetDefaultPortrait()
	{
		// Uses the first portraits entry, not the defaultPortrait field that GetPortraitByName
		// returns.
		return portraits[0].portrait;
	}

	public string GetName()
	{
		// While recoveringHistory is set, the raw name is returned. Otherwise the localized
		// display name is returned, falling back to name when Localized() gives null.
		if (DMenu_EventRecall.recoveringHistory) return name;
		return displayName.Localized() ?? name;
	}
}
