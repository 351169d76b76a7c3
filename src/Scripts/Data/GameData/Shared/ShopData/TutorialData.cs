/*
 * Holds one tutorial's text, prompts, picture and video name as an asset, along with runtime-only
 * unlocked, completed and triggered flags. A static database list is shared by every instance.
 * ActivatePopUp shows the copy text, plays the UI proceed sound and restores normal time scale,
 * while the video helpers load the clip named by videoClipName from a Resources folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "NewTutorial", menuName = "Game Data/UI Stuff/Tutorial Data")]
public class TutorialData : ScriptableObject
{
   
    public TutorialCollection.Tutorials tutorialType;
    public tutorialCategory tutorialCategory;

    // Every tutorial of the loaded collections; unlocked once shown (then listed in the tutorial panel), completed once done.
    public static List<TutorialData> database = new List<TutorialData>();
    /// <summary>
    /// NonSerialized, so each of these flags starts false whenever the asset is loaded and is never
    /// written into the asset.
    /// </summary>
    [System.NonSerialized] public bool unlocked;
    [System.NonSerialized] public bool completed;
    // The skill tree has played this tutorial's popups (one after the other)
    [System.NonSerialized] public bool triggered;
    public List<TutorialData> popups = new List<TutorialData>();
    [Localized] public string title;
    [Localized] public string copy;
    public bool hasSidePrompt;
    [Localized] public string buttonTitle;
    [ShowIf("hasSidePrompt"), Localized] public string prompt;
    [ShowIf("hasSidePrompt"), Localized] public string altPrompt;
    public List<TutorialData> extraSidePrompts;
    public Sprite picture;
    public string pictureResourcesLocation;
    
    public bool forceMini = false;

    public bool isSkillOrAdaptation = false;
    [ShowIf("isSkillOrAdaptation")] public Material uiMaterial;
    [SerializeField] public string videoClipName;
    public CollectableItemData.Rarity tutorialRarity;

    /// <summary>
    /// Uses the asset's own name, so renaming the asset changes this ID.
    /// </summary>
    public string valueTableID => this.name;
    
    [ContextMenu("Activate Pop Up")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ActivatePopUp()
    {
        518.say(copy);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Proceed");
        // Sets time scale back to 1 so game time runs at normal speed after the popup.
        Time.timeScale = 1f;
    }
    
    public string postCompletionChatter;

    public bool isOnlySidePrompt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // True only when copy equals the empty string and forceMini is off; a null copy is not
            // equal to "" and so yields false.
            return copy == "" && forceMini == false;
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public VideoClip LoadVideo()
    {
        // Resources.Load returns null when nothing is found, and the as cast also gives null if
        // the asset found is not a VideoClip.
        return Resources.Load(videoClipName) as VideoClip;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ResourceRequest LoadVideoAsync()
    {
        // The request finishes later; once isDone, its asset still has to be cast to VideoClip by
        // the caller.
        return Resources.LoadAsync(videoClipName);
    }

    public bool hasTutorialVideo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return !string.IsNullOrEmpty(videoClipName);
        }
    }

    public string TutorialVideoName
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return videoClipName;
        }
    }
}

public enum tutorialCategory { TUTORIAL, OPTIONAL }
