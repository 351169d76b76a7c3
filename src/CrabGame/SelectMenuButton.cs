using UnityEngine;
using UnityEngine.UI;

// Keeps a menu button's colour while it is active, to give it back after the list recolours it.
public class SelectMenuButton : MonoBehaviour
{
	public Selectable selectable;
	public Color activeColor = Color.white;
	public Color selectedColor = Color.yellow;
	public bool useSelectedColorToGlow;
	public Color inactiveColor = Color.grey;

	public void SwitchSelectedColor(bool selected)
	{
		this.target.color = selected ? this.selectedColor : this.activeColor;
	}

	public Graphic target
	{
		get
		{
			return (this.selectable ? this.selectable : base.GetComponent<Selectable>()).targetGraphic;
		}
	}

	public void CacheActiveColors()
	{
		this.activeColor = this.target.color;
	}

	public void ResetSelectableColors()
	{
		this.target.color = this.activeColor;
	}

	// Makes the button usable again or greys it out; with recolor false its colour stays.
	public void Activate(bool recolor = true)
	{
		this.SetActive(true, recolor ? this.activeColor : this.target.color);
	}

	public void Deactivate(bool recolor = true)
	{
		this.SetActive(false, recolor ? this.inactiveColor : this.target.color);
	}

	private void SetActive(bool active, Color color)
	{
		(this.selectable ? this.selectable : base.GetComponent<Selectable>()).interactable = active;
		this.target.color = color;
	}
}
