using System.Collections.Generic;

// An NPC the player plays as; while one is active, its speaker setting can override the vocal setting of dialogue.
public class PlayableNPC : NPC
{
    public static List<PlayableNPC> npcs = new List<PlayableNPC>();

    public bool overrideVocalsSettingsWithSpeaker;

    public override void OnEnable()
    {
        base.OnEnable();
        npcs.Add(this);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        npcs.Remove(this);
    }
}
