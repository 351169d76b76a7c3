/*
 * Constructing a SteamManager marks Steam as initialized, and rich presence strings are only added
 * to a list. SteamSettings copies that flag in Initialize and builds status text from the title
 * screen state or the current location.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteamManager
{
	public static bool Initialized { get; private set; }
	public readonly List<string> richPresence = new List<string>();

	public SteamManager()
	{
		Initialized = true;
	}

	public void SetRichPresence(string status)
	{
		richPresence.Add(status);
	}
}

public static class SteamSettings
{
	public static bool initialized;

	public static string getWordyStatus()
	{
		return GameManager.isTitleScreen ? "At the title screen" : "Exploring " + PROGLocationManager.GetDisplayName(GameManager.instance.activeCrabfile.currLocation);
	}

	public static string getLocalizationStatus()
	{
		return "Language: " + Application.systemLanguage;
	}

	public static void Initialize()
	{
		initialized = SteamManager.Initialized;
	}
}
