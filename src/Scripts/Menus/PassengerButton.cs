using UnityEngine.UI;

// A capsule of the stowaway menu: the button that wears one stowaway (PassengerButtonFlag), with its counters.
public class PassengerButton : PassengerButtonFlag {
    public Image noPurchaseHighlight;
    public Button unlockedCounter, lockedCounter;

    public new Button button { get { return (Button)base.button; } }

    public void Initialize(StowawayCollectable data) {
        Initialize(data.GetInventorySlot(), GetComponentInParent<PassengerMenu>());
    }

    public void UpdateStowawayButton() {
        SetEquipped(animate: false);
    }
}
