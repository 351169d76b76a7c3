using System;
using UnityEngine;
using UnityEngine.UI;

// A slot the HUD can show an item or power in, framed by its border.
public class ItemSlot : MonoBehaviour
{
    [Serializable]
    public class Defaults { public Color borderColor = Color.white; }

    public Image border;
    public Defaults defaults = new Defaults();
}
