using UnityEngine;
using UnityEngine.UI;

// A button of a grid menu: its left and right neighbours' indices; disabled it can't be used.
public class BasicMenuButton : MonoBehaviour
{
	public int left;
	public int right;
	public Selectable interact;
	// The option the button shows, stepped through by step.
	public int buttonIndex;
	public int step = 1;

	public void StartSwitchEnum()
	{
		this.buttonIndex += this.step;
	}

	// Points the neighbours at the options around the current one.
	public void MoveNext()
	{
		this.left = this.buttonIndex - this.step;
		this.right = this.buttonIndex + this.step;
	}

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
