using UnityEngine.EventSystems;

public partial class ToggleFlag : IPointerEnterHandler, IPointerExitHandler
{
    public string clickSound;

    // The pointer is on the flag: the user, not the menu, is changing it
    public bool control;

    public void OnPointerEnter(PointerEventData eventData)
    {
        control = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        control = false;
    }
}
