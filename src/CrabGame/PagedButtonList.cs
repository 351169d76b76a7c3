/*
 * Splits a list of selectables into pages of itemsPerPage and shows only the current page's items.
 * Populate collects the child selectables other than arrows into allListElements, and
 * InitializePages copies the non-null ones into list and shows page 0. Left and right input turn
 * the page and, through ControllerScroll, move the selection to the far end of the matching row.
 * lastChangedGridPageRight and lastChangedGridPageLeft carry indexes across page turns. It also
 * holds the state of spawned capsule lists, which ClearCapsules resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PagedButtonList : AutoPopulatedList
{
	/// <summary>
	/// A ceiling division: 7 items at 3 per page give (7 - 1) / 3 + 1 = 3 pages. An empty list or a
	/// page size of zero gives 0.
	/// </summary>
	public int totalPages
	{
		get
		{
			if (this.list.Length == 0)
			{
				return 0;
			}
			if (this.itemsPerPage == 0)
			{
				return 0;
			}
			return (this.list.Length - 1) / this.itemsPerPage + 1;
		}
	}

	public override void ClearList()
	{
		base.ClearList();
		this.allListElements.Clear();
	}

	public virtual void InitializePages()
	{
		this.list = (from child in this.allListElements
		where child != null
		select child).ToArray<Selectable>();
		this.currentPage = 0;
		this.SetCurrentPage();
	}

	/// <summary>
	/// Rebuilds allListElements from child selectables whose object name doesn't contain ARROW in
	/// any letter case and resets their cached colours; list stays empty until InitializePages
	/// runs.
	/// </summary>
	public override void Populate()
	{
		this.ClearList();
		this.ClearExceptions();
		foreach (Selectable selectable in base.GetComponentsInChildren<Selectable>())
		{
			if (selectable && !selectable.gameObject.name.ToUpper().Contains("ARROW"))
			{
				SelectMenuButton component = selectable.GetComponent<SelectMenuButton>();
				if (component != null)
				{
					component.CacheActiveColors();
					component.ResetSelectableColors();
				}
				this.allListElements.Add(selectable);
			}
		}
	}

	public void UpdatePageText()
	{
		if (this.pageText)
		{
			this.pageText.text = (this.currentPage + 1).ToString() + "/" + this.totalPages.ToString();
		}
	}

	public void PageLeft()
	{
		this.currentPage--;
		this.SetCurrentPage();
	}

	public void PageRight()
	{
		this.currentPage++;
		this.SetCurrentPage();
	}

	public void SetCurrentPage()
	{
		if (this.currentPage > this.totalPages - 1)
		{
			this.currentPage = 0;
		}
		if (this.currentPage < 0)
		{
			this.currentPage = this.totalPages - 1;
		}
		// Page 0 resets the stored indexes to 0 on the right and to 2 on the left, or 3 when the
		// first player's name contains the checked controller name.
		if (this.currentPage == 0)
		{
			this.lastChangedGridPageRight = 0;
			this.lastChangedGridPageLeft = PlayerInput.GetPlayerByIndex(0).name.ToUpper().Contains("XBOX") ? 3 : 2;
		}
		// On the last page the right index becomes (right - left + right) / 2 with integer
		// division, and the left index takes the old right. With a single page, (0, 2) becomes
		// (-1, 0), since -2 / 2 is -1.
		if (this.currentPage == this.totalPages - 1)
		{
			int oldRight = this.lastChangedGridPageRight;
			int oldLeft = this.lastChangedGridPageLeft;
			this.lastChangedGridPageRight = (this.lastChangedGridPageRight - oldLeft + oldRight) / 2;
			this.lastChangedGridPageLeft = oldRight;
		}
		// Items are shown by their index over the whole list, so itemsPerPage must be above zero
		// whenever list has items.
		for (int i = 0; i < this.list.Length; i++)
		{
			this.list[i].gameObject.SetActive(i / this.itemsPerPage == this.currentPage);
		}
		this.UpdatePageText();
	}

	public override void HandleInput()
	{
		// With a window, paging needs allowUpDownLeftRight; without a window it always pages.
		if (PlayerInput.Instance.LocalPlayer.GetButtonDown("Right"))
		{
			if (base.window)
			{
				if (base.window.allowUpDownLeftRight)
				{
					this.PageRight();
				}
			}
			else
			{
				this.PageRight();
			}
		}
		if (PlayerInput.Instance.LocalPlayer.GetButtonDown("Left"))
		{
			if (base.window)
			{
				if (base.window.allowUpDownLeftRight)
				{
					this.PageLeft();
				}
			}
			else
			{
				this.PageLeft();
			}
		}
		// The same press then moves the selection across the page edge; if both are pressed, right
		// wins.
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject && (PlayerInput.Instance.LocalPlayer.GetButtonDown("Right") || PlayerInput.Instance.LocalPlayer.GetButtonDown("Left")))
		{
			this.ControllerScroll(PlayerInput.Instance.LocalPlayer.GetButtonDown("Right"));
		}
	}

	public void ControllerScroll(bool right)
	{
		if (EventSystem.current == null)
		{
			return;
		}
		if (EventSystem.current.currentSelectedGameObject == null)
		{
			return;
		}
		BasicMenuButton component = EventSystem.current.currentSelectedGameObject.GetComponent<BasicMenuButton>();
		if (component == null)
		{
			return;
		}
		// -9 stays when the selected object isn't in allListElements, and then nothing moves.
		int targetIndex = -9;
		for (int i = 0; i < this.allListElements.Count; i++)
		{
			int elementPage = i / this.itemsPerPage;
			if (this.allListElements[i] != null && this.allListElements[i].gameObject.Equals(EventSystem.current.currentSelectedGameObject))
			{
				// If the element is on the current page, the target is the button's own neighbour
				// index and the element's index is stored. If it is on another page, as after
				// HandleInput has just turned the page, the stored index is used instead. Left
				// works the same with the left fields.
				if (right)
				{
					targetIndex = component.right;
					if (elementPage == this.currentPage)
					{
						this.lastChangedGridPageRight = i;
					}
					else
					{
						targetIndex = this.lastChangedGridPageRight;
					}
				}
				else
				{
					targetIndex = component.left;
					if (elementPage == this.currentPage)
					{
						this.lastChangedGridPageLeft = i;
					}
					else
					{
						targetIndex = this.lastChangedGridPageLeft;
					}
				}
			}
		}
		if (targetIndex != -9)
		{
			this.SetCurrentPage();
			// The target index becomes a row: with 3 columns, index 7 gives row 2.
			base.StartCoroutine(this.SelectFurthestNextFrame(targetIndex / this.columns, right));
		}
	}

	/// <summary>
	/// Waits a frame, then selects through a further next-frame call. Moving right selects the
	/// row's leftmost item; moving left selects its rightmost.
	/// </summary>
	public IEnumerator SelectFurthestNextFrame(int row, bool right)
	{
		yield return null;
		if (right)
		{
			base.StartCoroutine(GenericCoroutines.CallMethodOnNextFrameRoutine(delegate
			{
				this.SelectFurthestLeftInRow(row);
			}));
		}
		else
		{
			base.StartCoroutine(GenericCoroutines.CallMethodOnNextFrameRoutine(delegate
			{
				this.SelectFurthestRightInRow(row);
			}));
		}
		yield break;
	}

	public void SelectFurthestLeftInRow(int row)
	{
		EventSystem.current.SetSelectedGameObject(this.list[row * this.columns].GetComponent<BasicMenuButton>().gameObject);
	}

	public void SelectFurthestRightInRow(int row)
	{
		// A row that runs past the end selects the last item: with 3 columns and 7 items, row 2
		// gives index 6.
		if ((row + 1) * this.columns <= this.list.Length)
		{
			EventSystem.current.SetSelectedGameObject(this.list[(row + 1) * this.columns - 1].GetComponent<BasicMenuButton>().gameObject);
			return;
		}
		EventSystem.current.SetSelectedGameObject(this.list[this.list.Length - 1].GetComponent<BasicMenuButton>().gameObject);
	}

	public void ClearExceptions()
	{
		this.list = new Selectable[0];
	}

	// Capsule lists (techs, stowaways): takes away the spawned capsule buttons before they are spawned again, and the
	// starting selection among them
	public void ClearCapsules()
	{
		this._startingSelectedObject = null;
		foreach (Transform child in this.unlockedPanel)
		{
			Destroy(child.gameObject);
		}
		this.navigationList.Clear();
		this.buttonList.Clear();
		this.frameArray.Clear();
		this.allUnlocked = true;
	}

	// A locked capsule's button stays in the list but can't be pressed
	public void SetUpButton(Button button, bool unlocked)
	{
		button.interactable = unlocked;
	}

	public Transform unlockedPanel;

	public Image emptyDisplay;

	public List<UIBehaviour> navigationList = new List<UIBehaviour>();

	public List<Button> buttonList = new List<Button>();

	public List<ButtonFlag> frameArray = new List<ButtonFlag>();

	public bool allUnlocked = true;

	public bool isEmpty;

	public int oldCapsuleCount;

	public int itemsPerPage;

	public int columns = 1;

	public Selectable[] list = new Selectable[0];

	public List<Selectable> allListElements;

	public int currentPage;

	public TextMeshProUGUI pageText;

	public GameObject pageLeftArrow;

	public GameObject pageRightArrow;

	public int lastChangedGridPageRight;

	public int lastChangedGridPageLeft;
}
