using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "NewTutorial", menuName = "Game Data/UI Stuff/Tutorial Data")]
public class TutorialData : ScriptableObject
{
   
    public TutorialCollection.Tutorials tutorialType;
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

    public string valueTableID => this.name;
    
    [ContextMenu("Activate Pop Up")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ActivatePopUp()
    {
        518.say(copy);
        SoundManagerScript.instance?.PlayGainNewToolItemSFX();
        StatManager.instance.UnpauseGame();
    }
    
    public string postCompletionChatter;

    public bool isOnlySidePrompt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return copy == "" && forceMini == false;
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public VideoClip LoadVideo()
    {
        VideoClip vidhehe = Resources.Load(videoClipName) as VideoClip;
        return vidhehe;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ResourceRequest LoadVideoAsync()
    {
        ResourceRequest vidhehe = Resources.LoadAsync(videoClipName);
        return vidhehe;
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
