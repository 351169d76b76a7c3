/*
 * Starts a dialogue when the collider tagged PlayerMain enters this trigger. OnTriggerEnter checks
 * optional gates (player controls active, cutscene progress), and if the dialogue was already seen
 * it may destroy objectToDestroy instead of playing. Otherwise it starts the DialogueTrigger
 * (Chatter) or BanterTrigger (RealTimeBanter) on this object with dialogueIndex, bumps a progress
 * choice, fades, reparents, and disables its own DialogueTrigger and BoxCollider. StartDialogue
 * and OnPlayScene are other entry points that end with the same disabling, and ReActivate undoes
 * it. SetContent copies its settings from a CutsceneContent asset.
 */
using MoreMountains.Tools;
using UnityEngine;
using NaughtyAttributes;
using FMODUnity;
using Cinemachine;
using TMPro;
using MoreMountains.Feedbacks;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CutsceneTrigger : MonoBehaviour
{
    /// <summary>
    /// hasContent hides these fields once content is assigned; SetContent overwrites them from that
    /// asset anyway.
    /// </summary>
    [HideIf("hasContent")]
    public DIALOGUETYPE dialogueType;
    public enum DIALOGUETYPE
    {
        Chatter,
        RealTimeBanter,
    }
    
    [HideIf("hasContent")]
    public bool fadeOnStart;

    public string dialogueIndex;
    public CutsceneContent content;

    public bool checkProgressOnTrigger;
    public bool preventTriggerIfPlayerControlsInactive;

    //Destroy stuff
    public bool destroyIfSeen;
    [ShowIf("destroyIfSeen")]
    public GameObject objectToDestroy;

    //Progress Check
    public bool setProgressBoolTrue;
    [ShowIf("setProgressBoolTrue")]
    public ProgressReaderBase.ChoiceEnum progressChoice;

    //Retrigger
    public bool reActivateOnDialogueEnd;

    //So this can be moved around in nested objects
    public Transform parent;

    public bool checkConstantly;

    public bool hasContent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return content != null;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (hasContent)
        {
            content.PrepareContent();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReActivate()
    {
        // Reverses the last two steps of OnTriggerEnter so the trigger can fire again.
        GetComponent<DialogueTrigger>().enabled = true;
        GetComponent<BoxCollider>().enabled = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Checked every frame, so objectToDestroy is removed as soon as progress for dialogueIndex
        // is recorded, wherever that happens.
        if (destroyIfSeen)
        {
            TryDestroyIfSeen();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryDestroyIfSeen()
    {
        // After Destroy takes effect at the end of the frame, Unity's null check reports the
        // object as null, so later calls return false here.
        if (objectToDestroy == null) return false;
        if(ProgressManager.Instance.CheckProgress(dialogueIndex) == false) return false;
        
        Destroy(objectToDestroy);
        return true;
    }

    public void DestroyCutsceneTrigger()
    {
        Destroy(gameObject);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (fadeOnStart == true)
        {
            // Fades in from the default colour over 1 second, before the destroy check.
            ScreenFader.Instance.TryFadeFromColor(1, ScreenFader.Instance.defaultFromColor, ScreenFader.Instance.onlyChangeArtefactAmount);
        }

        TryDestroyIfSeen();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetContent(CutsceneContent c)
    {

        // c must not be null, and every copied field replaces the value set in the inspector.
        content = c;

        dialogueType = content.dialogueType;

        fadeOnStart = content.fadeOnStart;

        checkProgressOnTrigger = content.checkProgressOnTrigger;
        preventTriggerIfPlayerControlsInactive = content.preventTriggerIfPlayerControlsInactive;

        destroyIfSeen = content.destroyIfSeen;

        objectToDestroy = content.objectToDestroy;

        setProgressBoolTrue = content.setProgressBoolTrue;
        progressChoice = content.progressChoice;

        reActivateOnDialogueEnd = content.reActivateOnDialogueEnd;

        content.PrepareContent();
        ProgressManager.Instance.UpdateValues(true, false, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider coll)
    {
        // Needs content assigned. Once the gates pass, OnTriggerEnter disables the collider, so
        // this repeats only while a gate keeps blocking the player who is standing inside.
        if (checkConstantly == false) return;
        if(coll.tag == "PlayerMain")
        {
            if(ProgressManager.Instance.CheckProgress(content.dialogueIndex) == false)
            {
                OnTriggerEnter(coll);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider coll)
    {
        //Trigger Cutscene Dialogue when player runs into trigger

        if (coll.tag == "PlayerMain")
        {
            
            // Both gates must pass. Example: if preventTriggerIfPlayerControlsInactive is set and
            // there is no Player.instance, nothing happens; if checkProgressOnTrigger is false,
            // the CutsceneManager check is skipped.
            if (
               (preventTriggerIfPlayerControlsInactive == false || (Player.instance && Player.instance.playerControlsActive == true)) &&
               (checkProgressOnTrigger == false || CutsceneManager.Instance.CheckProgressCutscene(dialogueIndex) == true)
               )
            {

                if (destroyIfSeen)
                {
                    // A dialogue that was already seen, with an object left to destroy, ends here
                    // without playing.
                    if (TryDestroyIfSeen()) return;
                }

                //Dialogue Setup < We want this to run after everything else above:

                switch (dialogueType)
                {
                    case DIALOGUETYPE.Chatter:
                    {
                        // Each case needs its matching component on this GameObject.
                        var d = GetComponent<DialogueTrigger>();
                        d.dialogueIndex = dialogueIndex;
                        d.StartDialogue();
                        break;
                    }
                    case DIALOGUETYPE.RealTimeBanter:
                    {
                        var b = GetComponent<BanterTrigger>();
                        b.dialogueIndex = dialogueIndex;
                        b.Activate();
                        break;
                    }
                }

                
                if (reActivateOnDialogueEnd == true)
                {
                    // Every successful trigger adds ReActivate to OnDialogueEnd once more.
                    CutsceneManager.Instance.OnDialogueEnd += ReActivate;
                }

                if(setProgressBoolTrue == true)
                {
                    // Increments the stored choice; for example 2 becomes 3.
                    ProgressManager.Instance.SetChoice(progressChoice, ProgressManager.Instance.CheckChoice(progressChoice) + 1);
                }

                if (fadeOnStart == true)
                {
                    ScreenFader.Instance.TryFadeToColor(ScreenFader.Instance.durationFovPair.dur, ScreenFader.Instance.defaultToColor, true);
                }

                // A null parent moves this object to the scene root. DialogueTrigger is required
                // here even for banter.
                gameObject.transform.SetParent(parent);
                GetComponent<DialogueTrigger>().enabled = false;
                GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StartDialogue()
    {
        ProgressManager progressManager = ProgressManager.Instance;
        // Does nothing unless content asks to play after area 2 and area 2 is finished; none of
        // the OnTriggerEnter gates apply here.
        if (content.playWhenArea2Complete && progressManager.finishedArea2)
        {
            switch (dialogueType)
            {
                case DIALOGUETYPE.Chatter:
                    {
                        var d = GetComponent<DialogueTrigger>();
                        d.dialogueIndex = dialogueIndex;
                        d.StartDialogue();
                        break;
                    }
                case DIALOGUETYPE.RealTimeBanter:
                    {
                        var b = GetComponent<BanterTrigger>();
                        b.dialogueIndex = dialogueIndex;
                        b.Activate();
                        break;
                    }
            }

            if (reActivateOnDialogueEnd == true)
            {
                CutsceneManager.Instance.OnDialogueEnd += ReActivate;
            }

            if (fadeOnStart == true)
            {
                ScreenFader.Instance.TryFadeToColor(ScreenFader.Instance.durationFovPair.dur, ScreenFader.Instance.defaultToColor, true);
            }

            if (setProgressBoolTrue == true)
            {
                ProgressManager.Instance.SetChoice(progressChoice, ProgressManager.Instance.CheckChoice(progressChoice) + 1);
            }

            gameObject.transform.SetParent(parent);
            GetComponent<DialogueTrigger>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void OnPlayScene()
    {
        // Needs content assigned; the method is virtual, and LoanSharkTrigger adds to it.
        if(content.loadSceneOnPlay)
        {
            SceneManager.LoadScene(content.nextScene);
        }

        if (fadeOnStart == true)
        {
            ScreenFader.Instance.TryFadeToColor(ScreenFader.Instance.durationFovPair.dur, ScreenFader.Instance.defaultToColor, true);
        }

        gameObject.transform.SetParent(parent);
        GetComponent<DialogueTrigger>().enabled = false;
        GetComponent<BoxCollider>().enabled = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetTriggersEnabled(bool enabled)
    {
        GetComponent<BoxCollider>().enabled = enabled;
        // Toggles only the collider and the first BanterTrigger on this object or its children;
        // DialogueTrigger keeps its current state.
        GetComponentInChildren<BanterTrigger>().enabled = enabled;
    }
}
