using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugShellButtonFlag : ButtonFlag {

    public TextMeshProUGUI amountText;

    public Image thumbnail;

    public DebugShellList list;

    public InventoryData.InventorySlot item;

    public void Initialize(DebugShellList list, InventoryData.InventorySlot item) {
        this.list = list;
        this.item = item;
        thumbnail.sprite = SpriteCollection.GetSprite(item.i.spriteName);
        amountText.text = item.i.displayName + "(" + DataLookup.LookUpJunk(item.i.junkCollectibleId).junkData.junkType.ToString() + ")" + "- " + item.i.data.amount.ToString();
    }


    public void Select() {
        list.selectedValue = item;
        list.SelectShell();
    }

    public void Click() {

    }
}
