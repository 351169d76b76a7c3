using UnityEngine;

// The open menus' lists: their pages counted again, their buttons brought up to date.
public static class MainMenuManager
{
    public static void ReCalculatePages()
    {
        foreach (PagedButtonList list in Object.FindObjectsOfType<PagedButtonList>())
            list.InitializePages();
    }

    public static void RefreshButtons()
    {
        foreach (ButtonList list in Object.FindObjectsOfType<ButtonList>())
            list.Refresh();
    }
}
