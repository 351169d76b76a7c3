using TMPro;
using UnityEngine;

// Squeezes a label sideways when its text runs longer than fits, and never stretches it.
public class OnlyCompressToText : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int maxCharacters = 16;

    public void CheckTextOnlyCompress()
    {
        text.ForceMeshUpdate();
        float scale = Mathf.Min(1f, (float)maxCharacters / Mathf.Max(1, text.textInfo.characterCount));
        text.rectTransform.localScale = new Vector3(scale, 1f, 1f);
    }
}
