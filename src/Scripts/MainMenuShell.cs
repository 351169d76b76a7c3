using UnityEngine;

// A shell shown on the main menu beside a save slot; it replaces the slot's text once the slot holds a file.
public class MainMenuShell : MonoBehaviour
{
    public bool replaceTextWhenFile;
}
