using System.Collections.Generic;

// Invokes NPCs by name: a method set for the NPC beforehand, else its dialogue.
public static class NPCManager
{
    static readonly Dictionary<string, string> invokes = new Dictionary<string, string>();

    public static void SetInvoke(string npcName, string invokeName)
    {
        invokes[npcName] = invokeName;
    }

    public static bool TryInvoke(string npcName)
    {
        NPC npc = NPC.allNPCs.Find(n => n.speakerID == npcName || n.name == npcName);
        if (npc == null)
            return false;
        if (invokes.Remove(npcName, out string invokeName))
            npc.Invoke(invokeName, 0f);
        else
            npc.Interact();
        return true;
    }
}
