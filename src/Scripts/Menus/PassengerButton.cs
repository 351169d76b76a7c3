using UnityEngine.UI;

// A capsule of the stowaway menu: one stowaway's icon and name, its counters, and whether it is worn.
public class PassengerButton : ButtonFlag {
    public Image icon, equippedMark, noPurchaseHighlight;
    public Button unlockedCounter, lockedCounter;
    public StowawayCollectable stowaway;

    public new Button button { get { return (Button)base.button; } }

    public void Initialize(StowawayCollectable data) {
        stowaway = data;
        icon.sprite = data.GetIcon();
        UpdateStowawayButton();
    }

    public void UpdateStowawayButton() {
        if (label) label.text = stowaway.GetLocalizedName();
        equippedMark.enabled = stowaway.GetEquipped();
    }
}
