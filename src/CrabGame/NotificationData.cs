using UnityEngine;

// Token: 0x02000066 RID: 102
public struct NotificationData
{
	// Token: 0x0600044F RID: 1103 RVA: 0x00024F01 File Offset: 0x00023101
	public NotificationData(string name, bool isStowaway = false, Sprite iconSprite = null, string desc = "", int amount = 1)
	{
		this.name = name;
		this.desc = desc;
		this.isStowaway = isStowaway;
		this.iconSprite = iconSprite;
		this.isBig = isStowaway;
		this.amount = amount;
	}

	// Token: 0x0400029D RID: 669
	public string name;

	// Token: 0x0400029E RID: 670
	public string desc;

	// Token: 0x0400029F RID: 671
	public bool isStowaway;

	// Token: 0x040002A0 RID: 672
	public Sprite iconSprite;

	// Token: 0x040002A1 RID: 673
	public bool isBig;

	// Token: 0x040002A2 RID: 674
	public int amount;
}
