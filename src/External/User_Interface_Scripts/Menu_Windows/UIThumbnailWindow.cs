/*
 * Fills a preview panel with a sprite, a title and a description. Refresh copies the stored values
 * into the UI fields, and the image is hidden while there is no sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The preview panel beside a list: picture, name and description of the selected entry.
public class UIThumbnailWindow : MonoBehaviour {
    public Image image;
    public TextMeshProUGUI title, description;

    public Sprite sprite;
    public string titleText, descriptionText;

    /// <summary>
    /// The stored sprite is left as it is, so the previous picture stays unless SetValuesImage
    /// replaces it.
    /// </summary>
    public void SetValues(string title, string description = "") {
        titleText = title;
        descriptionText = description;
        Refresh();
    }

    public void SetValuesImage(Sprite sprite, string title, string description) {
        this.sprite = sprite;
        SetValues(title, description);
    }

    public void Refresh() {
        title.text = titleText;
        description.text = descriptionText;
        image.sprite = sprite;
        image.enabled = sprite != null;
    }
}
