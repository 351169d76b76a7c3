using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The loadout screen: its overlay's dropdowns pick the costume (0) and the two umami techniques (1, 2)
public class CustomisationPanel : MonoBehaviour
{
    public static CustomisationPanel instance;
    public CustomisationOverlay customisationOverlay;

    public void Awake()
    {
        instance = this;
    }
}

public class CustomisationOverlay : MonoBehaviour
{
    public List<CustomisationDropdown> dropdowns = new List<CustomisationDropdown>();
}

public class CustomisationDropdown : MonoBehaviour
{
    public TMP_Text label;
    public string selected;

    public void SelectDropOption(string option)
    {
        selected = option;
        label.text = option.Localized();
    }
}
