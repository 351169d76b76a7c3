/*
 * Shows notifications one at a time. SpawnPrompt displays a text prompt at once when none is up,
 * or queues it with its own display time. Update counts unscaled seconds against displayTime, then
 * dismisses and shows the next queued one, using that one's stored time if it has one.
 * DisplaySmall and DisplayBig go through Show, which fills the texts, icon and colour.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Notification
{
	public float displayTime = 3f;

	private readonly Dictionary<NotificationData, float> queuedPromptTimes = new Dictionary<NotificationData, float>();

	// Shows the prompt now when nothing shows, else after the ones queued before it; a fixed one stays the given seconds.
	public void SpawnPrompt(string text, bool fixedTime, float seconds)
	{
		// A non-fixed prompt gets infinite time, so Update never dismisses it.
		float time = fixedTime ? seconds : float.PositiveInfinity;
		NotificationData data = new NotificationData(text, false, null, "", 0);
		if (this.dismissed || !base.gameObject.activeSelf)
		{
			this.displayTime = time;
			this.Display(data);
		}
		else
		{
			this.queuedPromptTimes[data] = time;
			this.queuedNotifs.Enqueue(data);
		}
	}

	public void StopAllPreviousCoroutines()
	{
		this.StopAllCoroutines();
		this.queuedNotifs.Clear();
	}

	public void DisplaySmall(NotificationData newData)
	{
		this.Show(newData, this.smallName, this.smallAmount, this.smallIcon);
	}

	public void DisplayBig(NotificationData newData)
	{
		this.Show(newData, this.bigName, this.bigAmount, this.bigIcon);
		this.prompt.SetActive(true);
	}

	public void Show(NotificationData newData, LocalizedText nameText, TMPro.TextMeshProUGUI amountText, UnityEngine.UI.Image icon)
	{
		this.mostRecentData = newData;
		base.gameObject.SetActive(true);
		nameText.SetText(newData.name);
		// An amount of 3 reads "x3"; an amount of 0 or 1 shows no count.
		amountText.text = (newData.amount > 1) ? ("x" + newData.amount) : "";
		icon.sprite = newData.iconSprite;
		icon.enabled = (newData.iconSprite != null);
		this.bg.color = (newData.isStowaway ? this.passengerNotificationColor : this.defaultNotificationColor);
		this.anim.SetBool("Open", true);
	}

	// Shown notifications stay displayTime seconds, then the next queued one shows.
	public void Update()
	{
		if (this.dismissed)
		{
			return;
		}
		// Unscaled time keeps notifications timing out while timeScale is zero or slowed.
		this.timeDisplayed += Time.unscaledDeltaTime;
		if (this.timeDisplayed >= this.displayTime)
		{
			this.Dismiss();
			if (this.queuedNotifs.Count > 0)
			{
				NotificationData next = this.queuedNotifs.Dequeue();
				float promptTime;
				// Only queued prompts have stored times; any other notification keeps the current
				// displayTime.
				if (this.queuedPromptTimes.TryGetValue(next, out promptTime))
				{
					this.displayTime = promptTime;
					this.queuedPromptTimes.Remove(next);
				}
				this.Display(next);
			}
		}
	}
}
