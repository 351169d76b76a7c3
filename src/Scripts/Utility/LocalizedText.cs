using TMPro;

// Text shown from a localisation key. No translation tables ship with the game: a key shows as itself,
// with "{0}" filled by slot1.
public class LocalizedText : TextMeshProUGUI
{
    public enum Language { English, French, Italian, German, Spanish, Russian, Japanese, Korean, ChineseSimp, ChineseTrad }

    public string localizationKey;
    public string slot1;
    // Width of one character of the menu font, for measuring a key's text before it is shown.
    public static float charWidth = 18f;

    public string key
    {
        get { return localizationKey; }
        set { SetKey(value); }
    }

    public float width
    {
        get { return rectTransform.sizeDelta.x; }
        set { rectTransform.sizeDelta = new UnityEngine.Vector2(value, rectTransform.sizeDelta.y); }
    }

    public static float GetTextWidth(string key)
    {
        return key.Length * charWidth;
    }

    public void FadeIn(float amount)
    {
        alpha = UnityEngine.Mathf.Clamp01(amount);
    }

    public void FadeOut(float amount)
    {
        alpha = UnityEngine.Mathf.Clamp01(1 - amount);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
    }

    public void Init()
    {
        if (!string.IsNullOrEmpty(localizationKey))
        {
            UpdateMessage();
        }
    }

    public void SetKey(string key)
    {
        localizationKey = key;
        UpdateMessage();
    }

    public new void SetText(string message)
    {
        SetKey(message);
    }

    public void UpdateMessage()
    {
        text = string.IsNullOrEmpty(localizationKey) ? slot1 ?? "" : localizationKey.Replace("{0}", slot1 ?? "");
    }

    public void UpdateText()
    {
        UpdateMessage();
    }
}
