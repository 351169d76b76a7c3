using System;

// One voiced line of the demo's narrator, queued by DemoTrigger and played by DemoManager
[Serializable]
public class DemoDialogueSnippet
{
    public string name;
    public string davidAudioName;
    public int clipIndex;
}
