using UnityEngine;

// Crossfades between its tracks: the track at the active number fades in, the others fade out.
public class AudioCrossFader : MonoBehaviour
{
    public AudioSource[] tracks = new AudioSource[0];
    public int defaultNumber;
    public float fadeSpeed = 1f;
    int overrideNumber = -1;

    public int currentNumber { get { return overrideNumber >= 0 ? overrideNumber : defaultNumber; } }

    public void OverrideCrossfaederNumber(int number)
    {
        overrideNumber = number;
    }

    public void RevertToDefaultNumberOverride()
    {
        overrideNumber = -1;
    }

    public void Update()
    {
        for (int i = 0; i < tracks.Length; i++)
            tracks[i].volume = Mathf.MoveTowards(tracks[i].volume, i == currentNumber ? 1f : 0f, fadeSpeed * Time.deltaTime);
    }
}
