using UnityEngine;
using UnityEngine.UI;

// A button of a grid menu: its left and right neighbours' indices; disabled it can't be used.
public class BasicMenuButton : MonoBehaviour
{
	public int left;
	public int right;
	public Selectable interact;

	public bool buttonEnabled
	{
		get
		{
			return this.interact.interactable;
		}
		set
		{
			this.interact.interactable = value;
		}
	}
}
