using UnityEngine;
using UnityEngine.UI;

// Keeps a menu button's colour while it is active, to give it back after the list recolours it.
public class SelectMenuButton : MonoBehaviour
{
	public Selectable selectable;
	public Color activeColor = Color.white;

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
}
