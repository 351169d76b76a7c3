using UnityEngine;

// Short messages typed out on the subtitle line beside the dialogue
public static class DialogueBox
{
    public const float charactersPerSecond = 30f;
    // The next hide waits until the messages finish typing
    public static bool forceNextQueueOnAllConcurrentMessagesFinish;
    public static float typedUntil;

    public static void AddConcurrentDialogueMessage(string message)
    {
        GUIManager.instance.subtitleText.text = message;
        typedUntil = Time.unscaledTime + message.Length / charactersPerSecond;
    }

    public static bool IsCurrentlyTyping()
    {
        return Time.unscaledTime < typedUntil;
    }

    // Hides the messages, once they are typed if so asked
    public static void ForceQueueHideAll()
    {
        GUIManager.instance.StartCoroutine(HideWhenTyped());
    }

    static System.Collections.IEnumerator HideWhenTyped()
    {
        if (forceNextQueueOnAllConcurrentMessagesFinish)
            yield return new WaitWhile(IsCurrentlyTyping);
        forceNextQueueOnAllConcurrentMessagesFinish = false;
        GUIManager.instance.subtitleText.text = "";
    }
}
