using UnityEngine;

// Finds the speech (chat) bubbles of the scene.
public class SpeechBubbleManager
{
    public static readonly SpeechBubbleManager instance = new SpeechBubbleManager();

    // the bubble now speaking, if any
    public ChatBubble speakingBuddy => System.Array.Find(Object.FindObjectsOfType<ChatBubble>(), bubble => bubble.visible);
}
