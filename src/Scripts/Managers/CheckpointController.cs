/*
 * StartPlayerDead flags the death and raises the died event. The tutorial variant flags the death
 * and clears committedSuicide but raises no event.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
	public static CheckpointController instance;

	public bool checkpointLock;
	public bool committedSuicide;
	public int checkpointTimer;
	public bool playerDead;
	public GameObject deathText;

	public void Awake()
	{
		instance = this;
	}

	public void Update()
	{
		// The short-circuit decrements only while dead and above 0, so the text hides exactly when
		// the timer reaches 0.
		if (playerDead && checkpointTimer > 0 && --checkpointTimer == 0 && deathText != null)
		{
			deathText.SetActive(false);
		}
	}

	public void playDeathText()
	{
		if (deathText != null)
		{
			deathText.SetActive(true);
		}
	}

	public void StartPlayerDead()
	{
		playerDead = true;
		GameManager.events.PlayerDied();
	}

	public void StartPlayerDeadTutorial()
	{
		playerDead = true;
		committedSuicide = false;
	}
}
