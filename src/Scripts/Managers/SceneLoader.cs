/*
 * Loads and unloads scenes asynchronously behind one shared loading state: every started operation
 * passes through Track, which counts it as pending and sets Loaded when the last completes. Load
 * skips sections already loaded or loading.
 */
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
	readonly HashSet<string> loadingSections = new HashSet<string>();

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
		string sceneName = section.scene.name;
		// Add returns false for a name still loading, so repeated calls start one load.
		if (!SceneManager.GetSceneByName(sceneName).isLoaded && loadingSections.Add(sceneName))
		{
			AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			// A null operation never completes, so the name must be released now or this section
			// could never load again.
			if (op == null)
			{
				loadingSections.Remove(sceneName);
				return;
			}
			op.completed += _ => loadingSections.Remove(sceneName);
			Track(op);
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
			// Two loads give pending 2; only the second completion sets Loaded.
			if (--pending == 0) loadingState = LoadingState.Loaded;
		};
	}
}
