using UnityEngine;

// Plays conversations in the world, a chapter at a time, through the Dialogue
public class DiegeticUIDisplay : MonoBehaviour
{
    public static DiegeticUIDisplay instance;
    public Conversation firstScript;

    public void Awake()
    {
        instance = this;
    }

    public void StartChaptDialogue(Conversation conversation, int chapter)
    {
        Dialogue.instance.StartDialogue(conversation.chapters[chapter]);
    }
}
