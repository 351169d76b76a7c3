using UnityEngine;
using UnityEngine.UI;

// A technique slot of the status panel: the icon of the adaptation equipped in it.
public class TechSlotButtonFlag : ButtonFlag {
    public Image imageFlag;
    public int slot;

    public void SetValues(Sprite icon, int slot) {
        this.slot = slot;
        imageFlag.sprite = icon;
        imageFlag.enabled = icon != null;
    }
}
