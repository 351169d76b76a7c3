using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ZippedCrabdata
{
	public string version;
	public string data;
}

public static class DataManager
{
	public static bool isSaving;
}

public static class OldStuff
{
	public static void SerializeObjectToJSON(object obj, string path)
	{
		DataManager.isSaving = true;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonConvert.SerializeObject(obj));
		DataManager.isSaving = false;
	}

	public static T DeserializeJSONToObject<T>(string path)
	{
		return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
	}

	public static ZippedCrabdata ConvertToCompressedData(CrabFile file)
	{
		using MemoryStream ms = new MemoryStream();
		using (GZipStream zip = new GZipStream(ms, CompressionLevel.Optimal))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(file));
			zip.Write(bytes, 0, bytes.Length);
		}
		return new ZippedCrabdata { version = file.VERSION, data = Convert.ToBase64String(ms.ToArray()) };
	}

	public static CrabFile ConvertToRegularData(ZippedCrabdata zipped)
	{
		using GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(zipped.data)), CompressionMode.Decompress);
		using StreamReader reader = new StreamReader(zip, Encoding.UTF8);
		CrabFile file = ScriptableObject.CreateInstance<CrabFile>();
		JsonUtility.FromJsonOverwrite(reader.ReadToEnd(), file);
		return file;
	}

	public static CrabFile UpdateSavedData(CrabFile file)
	{
		file.VERSION = ScriptableObject.CreateInstance<CrabFile>().VERSION;
		return file;
	}

	public static IEnumerator ConvertFromCompressed()
	{
		CrabFile file = GameManager.instance.LoadCrabFileFromSlot(1);
		yield return null;
		if (file != null)
		{
			GameManager.SaveFileToSlot(file, 1);
		}
	}

	public static IEnumerator FadeInOut(Image image, float fadeTime, float holdTime, float endAlpha)
	{
		Color c = image.color;
		for (float t = 0; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			image.color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, 1, t / fadeTime));
			yield return null;
		}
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
	public static readonly HashSet<string> visitedAreas = new HashSet<string>();

	public static bool GetAreaVisited(string location) => visitedAreas.Contains(location);

	public static void CollectCurrentPlace() => visitedAreas.Add(GameManager.instance.activeCrabfile.currLocation);

	public static void CollectPlace(int placeIndex) => visitedAreas.Add(placeIndex.ToString());

	public static string GetDisplayName(string location) => string.IsNullOrEmpty(location) ? NOWHERE : location.Replace('_', ' ');
}
