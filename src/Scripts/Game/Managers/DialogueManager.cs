using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

// Runs a dialogue by its key in the text box until the player accepts it.
public class DialogueManager : MonoBehaviour
{
	public static DialogueManager instance;
	public LocalizedText textBox;
	public bool dialogueIsRunning;
	public ScreenFader screenFader;
	public VideoLog videoLog = new VideoLog();
	Coroutine running;

	// The videos the log holds and those it has recorded.
	[System.Serializable]
	public class VideoLog
	{
		public bool cautionFlag;
		public List<string> loadedContent = new List<string>();
		public List<string> recordedContent = new List<string>();
	}
	// The layer the game-over camera keeps: the UI drawn over the game.
	public const string defaultObscuringOverlap = "UI";

	public void Awake()
	{
		instance = this;
	}

	// Dialogue files loaded to run later, or at once when runNow
	public static readonly List<string> savedDialogue = new List<string>();

	public static void LoadSavedDialogue(string[] files, bool runNow)
	{
		savedDialogue.AddRange(files);
		if (runNow) instance.RunDialogueIndex(files[0]);
	}

	public void RunDialogueIndex(string index)
	{
		EndCurrentLine();
		running = StartCoroutine(RunDialogueRoutine(index));
	}

	public void EndCurrentLine()
	{
		if (running != null)
			StopCoroutine(running);
		running = null;
		textBox.gameObject.SetActive(false);
		dialogueIsRunning = false;
	}

	public IEnumerator RunDialogueRoutine(string index)
	{
		dialogueIsRunning = true;
		textBox.gameObject.SetActive(true);
		textBox.SetKey(index);
		yield return null;
		while (!ReInput.players.GetPlayer(0).GetButtonDown("Accept"))
			yield return null;
		textBox.gameObject.SetActive(false);
		dialogueIsRunning = false;
	}
}
