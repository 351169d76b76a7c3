using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A stowaway slot of the status panel: the equipped stowaway's icon and name; selected, its effect shows in the thumbnail.
public class PassengerSlotButtonFlag : ButtonFlag {
    public Image highlightImage, imageFlag, containerFlag, containerPanelFlag;
    public int slot;
    public string effect;
    public CollectableItemData.Rarity rarity;

    public void SetValues(Sprite icon, int slot, string name, string effect, CollectableItemData.Rarity rarity) {
        this.slot = slot;
        this.effect = effect;
        this.rarity = rarity;
        imageFlag.sprite = icon;
        label.text = name ?? "";
    }

    public override void OnSelect(BaseEventData eventData) {
        base.OnSelect(eventData);
        GetComponentInParent<StatusPanel>().thumbnail.SetValuesImage(imageFlag.sprite, label.text, effect);
    }
}
