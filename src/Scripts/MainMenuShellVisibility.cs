/*
 * Shows each menu shell only when the save slot at its index is not a new game and the shell has
 * replaceTextWhenFile set.
 */
using UnityEngine;

public class MainMenuShellVisibility : MonoBehaviour
{
    public MainMenuShell[] shells;

    public void UpdateVisibility(SaveMenu saveMenu)
    {
        for (int i = 0; i < shells.Length; i++)
        {
            MainMenuShell shell = shells[i];
            shell.gameObject.SetActive(!saveMenu.saveButtons[i].isNewGame && shell.replaceTextWhenFile);
        }
    }
}
