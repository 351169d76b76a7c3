/*
 * Shows one notification at a time. Play and the helper methods wrap their arguments in
 * NotificationData and pass it to Display. Display stops running coroutines, resets the timer and
 * the dismissed flag, then sends big (passenger) data to DisplayBig and everything else to
 * DisplaySmall. A queue holds follow-up notifications, and Dismiss closes the prompt and the
 * animator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class Notification : MonoBehaviour
{
	/// <summary>
	/// amount defaults to 0 here, unlike the struct constructor's default of 1.
	/// </summary>
	public void Play(string name, bool isStowaway = false, Sprite iconSprite = null, string desc = "", int amount = 0)
	{
		this.Display(new NotificationData(name, isStowaway, iconSprite, desc, amount));
	}

	public void Dismiss()
	{
		this.dismissed = true;
		this.prompt.SetActive(false);
		this.prompt.GetComponent<PromptTimer>().rateOfFill = 1f;
		this.anim.SetBool("Open", false);
	}

	public void DeathDefianceNotif(bool fromAnotherCrab)
	{
		if (fromAnotherCrab)
		{
			// The gifted case shows an entry with amount 0 now and replaces anything queued with
			// one follow-up that carries amount 1.
			this.Display(new NotificationData("Death Defiance", false, this.anotherCrab, "Gifted from another crab", 0));
			this.queuedNotifs.Clear();
			this.queuedNotifs.Enqueue(new NotificationData("Death Defiance", false, this.anotherCrab, "Gifted from another crab", 1));
			return;
		}
		this.Display(new NotificationData("Death Defiance", false, null, "+1 Death Defiance", 1));
	}

	public void SandDollarNotif()
	{
		this.Display(new NotificationData("Sand Dollar Discovered!", false, this.sandDollar, "", 0));
	}

	public void Dequeue()
	{
		// Queue.Dequeue throws InvalidOperationException when the queue is empty.
		this.queuedNotifs.Dequeue();
	}

	public void Display(NotificationData newData)
	{
		// Stopping every coroutine first means a newer call replaces any routine an earlier call
		// started.
		this.StopAllCoroutines();
		this.timeDisplayed = 0f;
		this.dismissed = false;
		if (newData.isBig)
		{
			this.StartCoroutine(this.DisplayRoutine(newData));
			return;
		}
		this.DisplaySmall(newData);
	}

	public IEnumerator DisplayRoutine(NotificationData newData)
	{
		this.DisplayBig(newData);
		yield break;
	}

	public LocalizedText smallName;

	public LocalizedText bigName;

	public GameObject prompt;

	public TextMeshProUGUI smallAmount;

	public TextMeshProUGUI bigAmount;

	public Animator anim;

	public Image bg;

	public Image smallIcon;

	public Image bigIcon;

	public Color defaultNotificationColor;

	public Color passengerNotificationColor;

	public Sprite anotherCrab;

	public Sprite sandDollar;

	public Sprite skull;

	public Queue<NotificationData> queuedNotifs = new Queue<NotificationData>();

	public bool dismissed;

	[HideInInspector]
	public NotificationData mostRecentData;

	public float timeDisplayed;
}
