/*
 * Keeps a static registry of cutscene cameras keyed by GameObject name. Each camera adds itself in
 * Awake and removes itself in OnDestroy, which lets GetCamera find it by name. OnEnable starts the
 * shot only when the base spot is active. DebugCamera, an inspector button, hides the prompt and
 * subtitles, builds a canvas, panel and text under this camera, and activates its virtual camera.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using DG.Tweening;
using Cinemachine;

public class CutsceneCamera : CutsceneSpot
{
	public Animator anim;
	public static Dictionary<string, CutsceneCamera> allCams = new Dictionary<string, CutsceneCamera>();

	new public void Awake()
	{
		base.Awake();

		if(allCams == null)
			allCams = new Dictionary<string, CutsceneCamera>();

		// Dictionary.Add throws if another camera already registered this name, so camera names
		// must be unique.
		allCams.Add(name, this);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		if(active)
			StartShot();
		else
			return;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		allCams.Remove(name);
	}

	/// <summary>
	/// Returns null rather than throwing when no registered camera has that name.
	/// </summary>
	public static CutsceneCamera GetCamera(string index)
	{
		if(allCams.ContainsKey(index))
			return allCams[index];
		else
			return null;
	}

	public void StartShot()
	{
	}

	[Button("Debug Camera", EButtonEnableMode.Always)]
	public void DebugCamera()
	{
		GUIManager.instance.contextPrompt.gameObject.SetActive(false);
		GUIManager.instance.subtitleText.gameObject.SetActive(false);

		Canvas cameraBlockCanvas = new GameObject("FreeFileCountCanvas", typeof(Canvas)).GetComponent<Canvas>();
		cameraBlockCanvas.transform.SetParent(transform);
		cameraBlockCanvas.worldCamera = Camera.main;

		GameObject newPanel = new GameObject("FreeFileCountCanvas", typeof(RectTransform));
		newPanel.transform.SetParent(cameraBlockCanvas.transform);

		GameObject newText = new GameObject("FreeFileCountCanvas", typeof(TMPro.TextMeshProUGUI));
		newText.transform.SetParent(newPanel.transform);

		GetComponent<CinemachineVirtualCamera>().VirtualCameraGameObject.SetActive(true);
	}
}
