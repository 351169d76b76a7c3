/*
 * Small static helpers: a saving flag, a coroutine that reloads save slot 1 and writes it back, a
 * coroutine that fades an image up to full alpha, holds it there, then fades it to a target alpha,
 * and a set of visited areas kept in save data under one key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class DataManager
{
	public static bool isSaving;
}

public static class OldStuff
{
	public static IEnumerator ConvertFromCompressed()
	{
		CrabFile file = GameManager.instance.LoadCrabFileFromSlot(1);
		// Waits one frame between loading slot 1 and saving it; a null file skips the save.
		yield return null;
		if (file != null)
		{
			GameManager.SaveFileToSlot(file, 1);
		}
	}

	public static IEnumerator FadeInOut(Image image, float fadeTime, float holdTime, float endAlpha)
	{
		Color c = image.color;
		// Unscaled time keeps the fade running while timeScale is 0. For example, with fadeTime
		// 0.5 and t at 0.25, alpha is halfway from its start to 1.
		for (float t = 0; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			image.color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, 1, t / fadeTime));
			yield return null;
		}
		// Sets the exact alpha after the loop, because the last lerp stops short of t equal to
		// fadeTime.
		image.color = new Color(c.r, c.g, c.b, 1);
		yield return new WaitForSecondsRealtime(holdTime);
		for (float t = 0; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			image.color = new Color(c.r, c.g, c.b, Mathf.Lerp(1, endAlpha, t / fadeTime));
			yield return null;
		}
		image.color = new Color(c.r, c.g, c.b, endAlpha);
	}
}

public static class PROGLocationManager
{
	public const string HUB_AREA = "Hub", NOWHERE = "Nowhere", UHHHHHH = "Title";
	/// <summary>
	/// A null load result gives an empty set.
	/// </summary>
	public static readonly HashSet<string> visitedAreas = SaveDataMgr.Load<HashSet<string>>("VisitedAreas") ?? new HashSet<string>();

	public static bool GetAreaVisited(string location)
	{
		return visitedAreas.Contains(location);
	}

	public static void CollectCurrentPlace()
	{
		Collect(GameManager.instance.activeCrabfile.currLocation);
	}

	public static void CollectPlace(int placeIndex)
	{
		Collect(placeIndex.ToString());
	}

	static void Collect(string place)
	{
		// Add returns false for a place already in the set, so a repeat visit does not save again.
		if (visitedAreas.Add(place)) SaveDataMgr.Save("VisitedAreas", visitedAreas);
	}

	public static string GetDisplayName(string location)
	{
		// Underscores become spaces, so Deep_Sea shows as Deep Sea.
		return string.IsNullOrEmpty(location) ? NOWHERE : location.Replace('_', ' ');
	}
}
