using UnityEngine;

// A conversation asset: the dialogue index of each of its chapters (see DiegeticUIDisplay)
public class Conversation : ScriptableObject
{
    public string[] chapters;
}
