using UnityEngine;

// Real-time banter the world asks for: it runs when the player is close enough to hear it
public class BanterMaster : MonoBehaviour
{
    public static BanterMaster instance;
    public float hearingDistance = 20f;

    public void Awake()
    {
        instance = this;
    }

    public void RequestPresetBanter(string banter)
    {
        DialogueManager.instance.RunDialogueIndex(banter);
    }

    public void SayBanterNearPoint(string dialogueIndex, Vector3 point)
    {
        if (Player.instance != null && Vector3.Distance(Player.instance.transform.position, point) <= hearingDistance)
            DialogueManager.instance.RunDialogueIndex(dialogueIndex);
    }
}
