/*
 * Value type that carries one notification's text, icon and amount; passenger notifications always
 * use the big layout because isBig is copied from isStowaway.
 */
using UnityEngine;

public struct NotificationData
{
	public NotificationData(string name, bool isStowaway = false, Sprite iconSprite = null, string desc = "", int amount = 1)
	{
		this.name = name;
		this.desc = desc;
		this.isStowaway = isStowaway;
		this.iconSprite = iconSprite;
		this.isBig = isStowaway;
		this.amount = amount;
	}

	public string name;

	public string desc;

	public bool isStowaway;

	public Sprite iconSprite;

	public bool isBig;

	public int amount;
}
