/*
 * Debug overlay driven by player 0's Rewired buttons. Each frame it measures the frame rate, keeps
 * an average over the latest 100 frames, picks a smiley sprite by threshold and shows the rate as
 * a whole number. The same Update runs a jukebox: a type selects one of three name lists from the
 * scene handler, buttons move two cursors through them, and confirm asks the scene handler to play
 * by index. Display names are trimmed to the text after the last slash.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using NaughtyAttributes;
using TMPro;
using Rewired;
using UnityEngine;

public class FPSSmiler : MonoBehaviour
{
    public double fps;
    public double avgFps;

    [Required]
    public GameObject smiler;
    [Required]
    public GameObject jukebox;
    [Required]
    public TextMeshProUGUI jukeboxText;
    [Required]
    public TextMeshProUGUI jukeboxPrevious;
    [Required]
    public TextMeshProUGUI jukeboxNext;
    [Required]
    public TextMeshProUGUI nowPlaying;
    [Required]
    public TextMeshProUGUI fpsText;
    [Required]
    public Image smilerImage;

    /// <summary>
    /// Read at fixed positions: fps above smilerThresholds[0] shows sprite 0, above
    /// smilerThresholds[1] shows sprite 1, otherwise sprite 2. The thresholds need to descend, and
    /// the arrays need at least two and three entries.
    /// </summary>
    public Sprite[] smilerSprites;
    public float[] smilerThresholds;

    /// <summary>
    /// Holds up to the last 100 per-frame rates; fpsSum is kept equal to their sum, so the average
    /// needs no loop.
    /// </summary>
    public List<double> fpsQueue;
    public double fpsSum;

    /// <summary>
    /// The two cursors move together. musicIndex is capped by the level music list and is what
    /// PlayJukebox sends and jukeboxText shows; jukeboxSelection is capped by the current type's
    /// list and drives the previous and next labels.
    /// </summary>
    public int musicIndex;
    public int jukeboxTypes;
    // 0: default, 1: sca, 2: ost

    public int jukeboxSelection;

    public void Start()
    {
    }

    public void Update()
    {
        if ( ReInput.players.GetPlayer(0).GetButtonDown("Debug_Hide") )
        {
            smiler.SetActive(!smiler.activeSelf);
        }

        // performance stuff
        fps = 1 / Time.deltaTime;
        // Example: at 60 frames per second deltaTime is about 0.0167, so fps is about 60; that
        // value joins the window and the sum.
        fpsQueue.Add(fps);
        fpsSum += fps;

        // When the 101st value arrives, the oldest value is subtracted and dropped, so the window
        // stays at 100 frames.
        if (fpsQueue.Count > 100)
        {
            fpsSum -= fpsQueue[0];
            fpsQueue.RemoveAt(0);
        }

        // Count is at least one here because a value was just added.
        avgFps = fpsSum / fpsQueue.Count;

        // text display stuff
        if ( fps > smilerThresholds[0] )
            smilerImage.sprite = smilerSprites[0];
        else if ( fps > smilerThresholds[1] )
            smilerImage.sprite = smilerSprites[1];
        else
            smilerImage.sprite = smilerSprites[2];

        // fps is truncated, not rounded, so 59.9 shows as 59.
        fpsText.text = "" + (int)fps;

        // jukebox controls
        if (ReInput.players.GetPlayer(0).GetButtonDown("Debug_Music_Jukebox"))
        {
            jukebox.SetActive(!jukebox.activeSelf);
        }
        if (ReInput.players.GetPlayer(0).GetButtonDown("Debug_Jukebox_Type"))
        {
            SetJukeboxType();
        }
        if (ReInput.players.GetPlayer(0).GetButtonDown("Debug_Music_Incre"))
        {
            // Example: with five level tracks and musicIndex 4, incrementing keeps it at 4.
            musicIndex = Mathf.Min(musicIndex + 1, Dreamteck.SceneHandler.instance.levelMusicNames.Length - 1);
            jukeboxSelection = Mathf.Min(jukeboxSelection + 1, GetJukebox().Length - 1);
        }
        if (ReInput.players.GetPlayer(0).GetButtonDown("Debug_Music_Decre"))
        {
            // Both cursors stop at zero.
            musicIndex = Mathf.Max(musicIndex - 1, 0);
            jukeboxSelection = Mathf.Max(jukeboxSelection - 1, 0);
        }

        if(jukebox.activeSelf)
        {
            // Shows the level music name at musicIndex whatever the jukebox type is.
            jukeboxText.text = SubString(Dreamteck.SceneHandler.instance.levelMusicNames[musicIndex]);
            string[] jukebox = GetJukebox();
            // At either end of the current list, the neighbouring label shows a single space
            // instead of a name.
            jukeboxPrevious.text = (jukeboxSelection != 0) ? SubString(jukebox[jukeboxSelection-1]) : " ";
            jukeboxNext.text = (jukeboxSelection != jukebox.Length - 1) ? SubString(jukebox[jukeboxSelection+1]) : " ";
            // Keeps the music path after its last slash; a name with no slash is shown whole,
            // because LastIndexOf returns -1 and Substring then starts at 0.
            nowPlaying.text = $"Now Playing: {AudioManager.currentMusicName.Substring(AudioManager.currentMusicName.LastIndexOf('/') + 1)}";
        }
        
        if (ReInput.players.GetPlayer(0).GetButtonDown("Debug_Music_Confirm"))
        {
            PlayJukebox();
        }
    }

    public void SetJukeboxType()
    {
        // Cycles through 0, 1, 2 and back to 0, and resets both cursors so they cannot point past
        // the end of the new list.
        jukeboxTypes ++;
        if (jukeboxTypes == 3)
            jukeboxTypes = 0;

        musicIndex = 0;
        jukeboxSelection = 0;
    }

    /// <summary>
    /// Maps the type to its name list; any value outside 0 to 2 returns null.
    /// </summary>
    public string[] GetJukebox()
    {
        return jukeboxTypes switch
        {
            0 => Dreamteck.SceneHandler.instance.levelMusicNames,
            1 => Dreamteck.SceneHandler.instance.scaNames,
            2 => Dreamteck.SceneHandler.instance.ostNames,
            _ => null
        };
    }

    /// <summary>
    /// Keeps the text after the last slash, then drops the last two characters when the
    /// second-to-last one is '!'. Example: "music/Theme!A" becomes "Theme!A", then "Theme". The
    /// trimmed text must have at least two characters.
    /// </summary>
    public string SubString(string index)
    {
        index = index.Substring(index.LastIndexOf('/') + 1);
        if(index[index.Length - 2] == '!')
            return index.Substring(0, index.Length - 2);
        return index;
    }

    public void PlayJukebox()
    {
        // Passes musicIndex, not jukeboxSelection, to the selector for the current type.
        switch (jukeboxTypes)
        {
            case 0: // normal
                Dreamteck.SceneHandler.instance.LevelMusicSelector(musicIndex);
                break;
            case 1: // combat
                Dreamteck.SceneHandler.instance.CombatMusicSelector(musicIndex);
                break;
            case 2: // ost
                Dreamteck.SceneHandler.instance.OST_MusicSelector(musicIndex);
                break;
        }
    }
}
