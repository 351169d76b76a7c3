using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
	public enum LoadingState { Loading, Loaded }

	public static SceneLoader instance = new SceneLoader();
	public static LoadingState loadingState = LoadingState.Loaded;
	public static readonly List<GameObject> persistentObjects = new List<GameObject>();

	public string testingScene = "TestGym";
	int pending;

	public static void DontDestroyOnLoad(GameObject obj)
	{
		if (!persistentObjects.Contains(obj))
		{
			persistentObjects.Add(obj);
		}
	}

	public void LoadScene(string sceneName)
	{
		Track(SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single));
	}

	public void Load(LevelData.SectionData section)
	{
		if (!SceneManager.GetSceneByName(section.scene.name).isLoaded)
		{
			Track(SceneManager.LoadSceneAsync(section.scene.name, LoadSceneMode.Additive));
		}
	}

	public void Unload(LevelData.SectionData section)
	{
		if (SceneManager.GetSceneByName(section.scene.name).isLoaded)
		{
			Track(SceneManager.UnloadSceneAsync(section.scene.name));
		}
	}

	void Track(AsyncOperation op)
	{
		if (op == null) return;
		pending++;
		loadingState = LoadingState.Loading;
		op.completed += _ =>
		{
			if (--pending == 0) loadingState = LoadingState.Loaded;
		};
	}
}
