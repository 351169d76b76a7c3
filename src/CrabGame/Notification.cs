using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000065 RID: 101
public partial class Notification : MonoBehaviour
{
	// Token: 0x06000447 RID: 1095 RVA: 0x00024DA0 File Offset: 0x00022FA0
	public void Play(string name, bool isStowaway = false, Sprite iconSprite = null, string desc = "", int amount = 0)
	{
		this.Display(new NotificationData(name, isStowaway, iconSprite, desc, amount));
	}

	// Token: 0x06000448 RID: 1096 RVA: 0x00024DB4 File Offset: 0x00022FB4
	public void Dismiss()
	{
		this.dismissed = true;
		this.prompt.SetActive(false);
		this.prompt.GetComponent<PromptTimer>().rateOfFill = 1f;
		this.anim.SetBool("Open", false);
	}

	// Token: 0x06000449 RID: 1097 RVA: 0x00024DF0 File Offset: 0x00022FF0
	public void DeathDefianceNotif(bool fromAnotherCrab)
	{
		if (fromAnotherCrab)
		{
			this.Display(new NotificationData("Death Defiance", false, this.anotherCrab, "Gifted from another crab", 0));
			this.queuedNotifs.Clear();
			this.queuedNotifs.Enqueue(new NotificationData("Death Defiance", false, this.anotherCrab, "Gifted from another crab", 1));
			return;
		}
		this.Display(new NotificationData("Death Defiance", false, null, "+1 Death Defiance", 1));
	}

	// Token: 0x0600044A RID: 1098 RVA: 0x00024E6C File Offset: 0x0002306C
	public void SandDollarNotif()
	{
		this.Display(new NotificationData("Sand Dollar Discovered!", false, this.sandDollar, "", 0));
	}

	// Token: 0x0600044B RID: 1099 RVA: 0x00024E88 File Offset: 0x00023088
	public void Dequeue()
	{
		this.queuedNotifs.Dequeue();
	}

	// Token: 0x0600044C RID: 1100 RVA: 0x00024E95 File Offset: 0x00023095
	public void Display(NotificationData newData)
	{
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

	// Token: 0x0600044D RID: 1101 RVA: 0x00024ECC File Offset: 0x000230CC
	public IEnumerator DisplayRoutine(NotificationData newData)
	{
		this.DisplayBig(newData);
		yield break;
	}

	// Token: 0x0400028B RID: 651
	public LocalizedText smallName;

	// Token: 0x0400028C RID: 652
	public LocalizedText bigName;

	// Token: 0x0400028D RID: 653
	public GameObject prompt;

	// Token: 0x0400028E RID: 654
	public TextMeshProUGUI smallAmount;

	// Token: 0x0400028F RID: 655
	public TextMeshProUGUI bigAmount;

	// Token: 0x04000290 RID: 656
	public Animator anim;

	// Token: 0x04000291 RID: 657
	public Image bg;

	// Token: 0x04000292 RID: 658
	public Image smallIcon;

	// Token: 0x04000293 RID: 659
	public Image bigIcon;

	// Token: 0x04000294 RID: 660
	public Color defaultNotificationColor;

	// Token: 0x04000295 RID: 661
	public Color passengerNotificationColor;

	// Token: 0x04000296 RID: 662
	public Sprite anotherCrab;

	// Token: 0x04000297 RID: 663
	public Sprite sandDollar;

	// Token: 0x04000298 RID: 664
	public Sprite skull;

	// Token: 0x04000299 RID: 665
	public Queue<NotificationData> queuedNotifs = new Queue<NotificationData>();

	// Token: 0x0400029A RID: 666
	public bool dismissed;

	// Token: 0x0400029B RID: 667
	[HideInInspector]
	public NotificationData mostRecentData;

	// Token: 0x0400029C RID: 668
	public float timeDisplayed;
}
