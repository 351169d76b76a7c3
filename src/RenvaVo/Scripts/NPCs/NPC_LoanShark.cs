/*
 * An NPC run by its animator. Emerge plays the rise and, after ascendDelay, freezes the animator
 * at speed 0. Descend switches off the dialogue collider, ends the dialogue, resumes the animation
 * and disables the object when the dialogue ends. When nextLoanShark is set, Descend also makes it
 * emerge on the next game event. StealShell uses an ink variable to toggle the fake shell.
 */
using static GameManager;
using NaughtyAttributes;
using UnityEngine;
using Cinemachine;

public class NPC_LoanShark : NPC
{
	public Animator anim;
	public GameObject nextLoanShark;
	public bool ascendAutomatically; // Use when no quest triggers are avaliable.
	public GameObject fakeShell;
	public float ascendDelay;
	public Transform shellGrabPoint;
	public Collider dialogueCollider;
	public Shell shell;
	public Transform grabTransform;
	public Transform grabTransformCamera;

	public override void OnEnable()
	{
		base.OnEnable();
		if (ascendAutomatically)
		{
			Emerge();
		}
	}

	public void Knock()
	{
		anim.Play("Knocking");
	}

	public void Emerge()
	{
		anim.Play("Emerge");
		// The freeze comes ascendDelay seconds after Emerge, so the animation holds wherever it
		// reached by then.
		Invoke(nameof(PrepareToDescend), ascendDelay);
	}

	public void PrepareToDescend()
	{
		anim.speed = 0;
	}

	public void DisableObject()
	{
		EventManager.onGameEvent -= ignore => DisableObject();
		gameObject.SetActive(false);
	}

	public void Descend()
	{
		if (nextLoanShark)
		{
			System.Action<string> emerge = null;
			// The handler keeps a reference to itself in a local so it can unsubscribe, and runs
			// for just one game event, whatever its name.
			emerge = ignore =>
			{
				EventManager.onGameEvent -= emerge;
				nextLoanShark.GetComponent<NPC_LoanShark>().Emerge();
			};
			EventManager.onGameEvent += emerge;
		} // Else, it's probably handled by a trigger.
		
		dialogueCollider.enabled = false;
		Dialogue.instance.onDialogueEnded.AddListenerOnce(DisableObject);
		Dialogue.instance.EndDialogue();

		anim.speed = 1;
	}

	public void StealShell()
	{
		var shell = GameObject.FindObjectOfType<Shell_Characters>(true);

		var tempInvisibleShopkeep = currentDialogue.inkPlayer.Story.variablesState[nameof(fakeShell)];
		// The ink variable named "fakeShell" decides: if it is missing, not a bool or false, the
		// fake shell is shown and the variable set to true; otherwise the shell is hidden.
		// Repeated calls alternate.
		if (!(tempInvisibleShopkeep is bool fakeShellShown) || fakeShellShown == false)
		{
			fakeShell.SetActive(true);
			currentDialogue.inkPlayer.RuntimeVarChange(nameof(fakeShell), "true", out _);
		}
		else
		{
			fakeShell.SetActive(false);
		}
		shellGrabPoint.position = transform.position;
	}

	public void GrabShell()
	{
		anim.Play("GrabShell");
	}

	public void TakeShell()
	{
		shell = FindObjectOfType<Shell_Characters>(true);
	}
}
