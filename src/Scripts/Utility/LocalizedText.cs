using TMPro;

// Text shown from a localisation key. No translation tables ship with the game: a key shows as itself,
// with "{0}" filled by slot1.
public class LocalizedText : TextMeshProUGUI {
    public enum Language { English, French, Italian, German, Spanish, Russian, Japanese, Korean, ChineseSimp, ChineseTrad }

    public string localizationKey;
    public string slot1;

    protected override void OnEnable() {
        base.OnEnable();
        Init();
    }

    public void Init() {
        if (!string.IsNullOrEmpty(localizationKey)) {
            UpdateMessage();
        }
    }

    public void SetKey(string key) {
        localizationKey = key;
        UpdateMessage();
    }

    public new void SetText(string message) {
        SetKey(message);
    }

    public void UpdateMessage() {
        text = string.IsNullOrEmpty(localizationKey) ? slot1 ?? "" : localizationKey.Replace("{0}", slot1 ?? "");
    }

    public void UpdateText() {
        UpdateMessage();
    }
}
