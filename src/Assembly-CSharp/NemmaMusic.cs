using UnityEngine;

// Nemma's music: AllHands starts the all-hands cue when Nemma comes to Kril's rescue.
public class NemmaMusic : MonoBehaviour
{
    public static NemmaMusic singleton;
    public string allHandsMusic = "Nemma_AllHands";

    public void Awake()
    {
        singleton = this;
    }

    public void AllHands()
    {
        AudioManager.StartAreaMusic(allHandsMusic);
    }
}
