using UnityEngine;

// Finds the speech (chat) bubbles of the scene.
public class SpeechBubbleManager
{
    public static readonly SpeechBubbleManager instance = new SpeechBubbleManager();

    // The bubble now speaking, if any
    public ChatBubble speakingBuddy
    {
        get
        {
            return System.Array.Find(Object.FindObjectsOfType<ChatBubble>(), bubble => bubble.visible);
        }
    }
}
