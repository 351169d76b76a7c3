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

// Token: 0x0200006A RID: 106
public class PagedButtonList : AutoPopulatedList
{
	// Token: 0x170000E7 RID: 231
	// (get) Token: 0x0600048A RID: 1162 RVA: 0x00025E44 File Offset: 0x00024044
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

	// Token: 0x0600048B RID: 1163 RVA: 0x00025E74 File Offset: 0x00024074
	public override void ClearList()
	{
		base.ClearList();
		this.allListElements.Clear();
	}

	// Token: 0x0600048C RID: 1164 RVA: 0x00025E87 File Offset: 0x00024087
	public virtual void InitializePages()
	{
		this.list = (from child in this.allListElements
		where child != null
		select child).ToArray<Selectable>();
		this.currentPage = 0;
		this.SetCurrentPage();
	}

	// Token: 0x0600048D RID: 1165 RVA: 0x00025EC0 File Offset: 0x000240C0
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

	// Token: 0x0600048E RID: 1166 RVA: 0x00025F3C File Offset: 0x0002413C
	public void UpdatePageText()
	{
		if (this.pageText)
		{
			this.pageText.text = (this.currentPage + 1).ToString() + "/" + this.totalPages.ToString();
		}
	}

	// Token: 0x0600048F RID: 1167 RVA: 0x00025F8E File Offset: 0x0002418E
	public void PageLeft()
	{
		this.currentPage--;
		this.SetCurrentPage();
	}

	// Token: 0x06000490 RID: 1168 RVA: 0x00025FA4 File Offset: 0x000241A4
	public void PageRight()
	{
		this.currentPage++;
		this.SetCurrentPage();
	}

	// Token: 0x06000491 RID: 1169 RVA: 0x00025FBC File Offset: 0x000241BC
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
		if (this.currentPage == 0)
		{
			this.lastChangedGridPageRight = 0;
			this.lastChangedGridPageLeft = PlayerInput.GetPlayerByIndex(0).name.ToUpper().Contains("XBOX") ? 3 : 2;
		}
		if (this.currentPage == this.totalPages - 1)
		{
			int oldRight = this.lastChangedGridPageRight;
			int oldLeft = this.lastChangedGridPageLeft;
			this.lastChangedGridPageRight = (this.lastChangedGridPageRight - oldLeft + oldRight) / 2;
			this.lastChangedGridPageLeft = oldRight;
		}
		for (int i = 0; i < this.list.Length; i++)
		{
			this.list[i].gameObject.SetActive(i / this.itemsPerPage == this.currentPage);
		}
		this.UpdatePageText();
	}

	// Token: 0x06000492 RID: 1170 RVA: 0x000260C0 File Offset: 0x000242C0
	public override void HandleInput()
	{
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
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject && (PlayerInput.Instance.LocalPlayer.GetButtonDown("Right") || PlayerInput.Instance.LocalPlayer.GetButtonDown("Left")))
		{
			this.ControllerScroll(PlayerInput.Instance.LocalPlayer.GetButtonDown("Right"));
		}
	}

	// Token: 0x06000493 RID: 1171 RVA: 0x000261A0 File Offset: 0x000243A0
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
		int targetIndex = -9;
		for (int i = 0; i < this.allListElements.Count; i++)
		{
			int elementPage = i / this.itemsPerPage;
			if (this.allListElements[i] != null && this.allListElements[i].gameObject.Equals(EventSystem.current.currentSelectedGameObject))
			{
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
			base.StartCoroutine(this.SelectFurthestNextFrame(targetIndex / this.columns, right));
		}
	}

	// Token: 0x06000494 RID: 1172 RVA: 0x000262B3 File Offset: 0x000244B3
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

	// Token: 0x06000495 RID: 1173 RVA: 0x000262D0 File Offset: 0x000244D0
	public void SelectFurthestLeftInRow(int row)
	{
		EventSystem.current.SetSelectedGameObject(this.list[row * this.columns].GetComponent<BasicMenuButton>().gameObject);
	}

	// Token: 0x06000496 RID: 1174 RVA: 0x00026300 File Offset: 0x00024500
	public void SelectFurthestRightInRow(int row)
	{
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

	// Token: 0x040002F4 RID: 756
	public int itemsPerPage;

	public int columns = 1;

	public Selectable[] list = new Selectable[0];

	// Token: 0x040002F5 RID: 757
	public List<Selectable> allListElements;

	// Token: 0x040002F6 RID: 758
	public int currentPage;

	// Token: 0x040002F7 RID: 759
	public TextMeshProUGUI pageText;

	// Token: 0x040002F8 RID: 760
	public GameObject pageLeftArrow;

	// Token: 0x040002F9 RID: 761
	public GameObject pageRightArrow;

	// Token: 0x040002FA RID: 762
	public int lastChangedGridPageRight;

	// Token: 0x040002FB RID: 763
	public int lastChangedGridPageLeft;
}
