/*
 * Holds references for a prompt's layout and its two localized texts.
 */
using UnityEngine;

public class ContextPrompt : MonoBehaviour
{
    public RectTransform rectTF;
    public LocalizedText prompt;
    public LocalizedText button;

    public void CloseTopWindow()
    {
    }
}
