using System.Collections;
using Rewired;
using UnityEngine;

// Runs a dialogue by its key in the text box until the player accepts it.
public class DialogueManager : MonoBehaviour
{
	public static DialogueManager instance;
	public LocalizedText textBox;
	public bool dialogueIsRunning;

	public void Awake()
	{
		instance = this;
	}

	public void RunDialogueIndex(string index)
	{
		StartCoroutine(RunDialogueRoutine(index));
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
