using System;
using UnityEngine;

/// <summary>
/// Keeps the cutscenes that are playing (the player has no control while any plays), the camera a cutscene ends on,
/// and who waits for the current dialogue to end.
/// </summary>
public class CutsceneManager
{
	public static readonly CutsceneManager Instance = new CutsceneManager();

	public static Vector3 cutsceneCameraPos;
	public static Quaternion cutsceneCameraRot;

	// Called once when the current dialogue ends.
	public Action OnDialogueEnd;

	public static void TrackCutscene(CutsceneContent cutscene, bool playing)
	{
		if(playing && !CutsceneContent.currentCutscenes.Contains(cutscene))
			CutsceneContent.currentCutscenes.Add(cutscene);
		else if(!playing)
			CutsceneContent.currentCutscenes.Remove(cutscene);

		if(Player.instance != null)
			Player.instance.inCutscene = CutsceneContent.currentCutscenes.Count > 0;
	}

	// A cutscene triggered by progress plays while its dialogue is unseen.
	public bool CheckProgressCutscene(string dialogueIndex)
	{
		return !ProgressManager.Instance.CheckProgress(dialogueIndex);
	}

	// How much of a cinematic's lead-in is skipped
	public static float cinematicIntroSkipAmount;

	// Forgets who waits for the current dialogue to end
	public static void ClearMemory()
	{
		Instance.OnDialogueEnd = null;
	}

	public void DialogueEnded()
	{
		Action onEnd = OnDialogueEnd;
		OnDialogueEnd = null;
		onEnd?.Invoke();
	}
}
