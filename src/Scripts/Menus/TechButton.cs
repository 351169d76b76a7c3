using UnityEngine.UI;

// A button of the tech menu: one adaptation, its icon and name; without one it shows as unknown.
public class TechButton : ButtonFlag {
    public Image icon;
    public AdaptationCollectable adaptation;
    public bool unlocked;

    public new Button button { get { return (Button)base.button; } }

    public void Initialize(AdaptationCollectable data) {
        adaptation = data;
        unlocked = data != null && GameDataStorage.collectedAdaptations.Contains(data);
        icon.sprite = data != null ? data.GetIcon() : null;
        icon.enabled = data != null;
        if (label) label.text = data != null ? data.GetLocalizedName() : "???";
    }
}
