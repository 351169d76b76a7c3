/*
 * Shows tutorial popups as menu windows. The static ActivatePopUp overloads take a tutorial enum,
 * TutorialData or localisation keys, then pick and fill the popup held by GUIManager. For video
 * tutorials and collected items, they duplicate it as "videoTut", freeze time and play the clip
 * once it has loaded and prepared. SpawnPopUpRoutine is the queued path: it waits for other popups
 * and windows, applies rarity-based delays and re-checks whether the tutorial was seen.
 * UpdateInput drives a hold-to-fill confirm bar with a looping FMOD sound and the delay countdown.
 * It also shrinks the window to zero on close, after which FinishClosing reopens any previous
 * popup and restores the time scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Feedback;
using FMOD.Studio;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TutorialPopup : MenuWindow
{
    /// <summary>
    /// The static overloads always read tutorials from the GUIManager popup's collection, not from
    /// the instance they open.
    /// </summary>
    public TutorialCollection tutorials;
    [SerializeField]
    public LocalizedText title;
    [SerializeField]
    public LocalizedText body;
    [SerializeField]
    public LocalizedText type;
    [SerializeField]
    public Image image;
    [SerializeField]
    public TextMeshProUGUI exitPrompt;
    [SerializeField]
    public Image buttonFill;
    /// <summary>
    /// buttonFillAmount closes the gap to 1 at buttonFillRate per second. With rate 1 it passes
    /// 0.99, and completes, after about 4.6 s of holding.
    /// </summary>
    public float buttonFillRate = 1f;
    public float buttonFillAmount = 0;
    public ButtonFlag exitButton;
    public TutorialData data;
    public GameObject panel;
    public VideoPlayer videoPlayer;
    public GameObject videoRenderTextureHolder;
    /// <summary>
    /// Counts down in unscaled seconds while the window is active and visuals are not frozen,
    /// clamped at 0. Salience-attached popups accept confirm only once it reaches 0.
    /// </summary>
    public float delay;
    public Animator anim;
    public Coroutine openRoutine;
    // False: the player can't dismiss the popup, FadeAway closes it; the message shown instead of the body
    public bool canDisappear = true;
    public CanvasGroup movie;
    /// <summary>
    /// When non-empty, it replaces the body text on every frame the panel is shown.
    /// </summary>
    public System.Text.StringBuilder onCompleteMessage = new System.Text.StringBuilder();

    public void FadeAway()
    {
        // canDisappear is restored before closing, so the exit button shows again the next time
        // this popup is displayed.
        canDisappear = true;
        Close();
    }

    /// <summary>
    /// FinishClosing stops this coroutine if set, and the TutorialData overload clears it on each
    /// activation.
    /// </summary>
    public Coroutine VideoPlayingCoroutine { get; set; }
    static public Coroutine queuedRoutine;

    static public TutorialPopup ActivatePopUp(TutorialCollection.Tutorials tutorial, float delay = 0f, bool mini = false, bool assist = false, bool yieldForWindows = false)
    {
        // Cleared on every enum-based activation and again in FinishClosing.
        canary = false;

        TutorialCollection collection = GUIManager.instance.tutorialPopup.tutorials;
        TutorialData data;

        if (assist)
            data = collection.GetPopup(tutorial);
        else
            data = collection.GetPopup(tutorial);

        TutorialPopup tut = ActivatePopUp(data, delay, mini, assist, yieldForWindows: yieldForWindows);

        return tut;
    }

    /// <summary>
    /// Uses the assist popup when assist is set, otherwise the main one. A non-mini popup with a
    /// video or an item plays the open sound, becomes a "videoTut" copy and freezes time.
    /// </summary>
    static public TutorialPopup ActivatePopUp(TutorialData data, float delay = 0f, bool mini = false, bool assist = false, CollectableItemData cItemData = null, bool yieldForWindows = false)
    {


        TutorialPopup tut = GUIManager.instance.tutorialPopup;
        if (assist)
            tut = GUIManager.instance.tutorialPopupAssist;

        tut.SetFromData(data, mini, delay);

        tut.VideoPlayingCoroutine = null;
        tut.data = data;
        bool playVideo = false;

        TutorialPopup original = tut;

        if (!mini)
        {
            if (data.hasTutorialVideo || cItemData != null)
            {
                PlayOpenSound(cItemData == null ? CollectableItemData.Rarity.None : cItemData.rarity);


                tut = tut.Duplicate<TutorialPopup>("videoTut", null);
                Time.timeScale = 0f;
                playVideo = true;
            }
        }


        // With the tutorialHints assist setting above 0, the original's exit prompt is hidden and
        // the shown popup gets the key hint. With keyboard and mouse it reads "(ESC or X to close
        // tutorial)".
        if (CrabFile.current.GetAssistInt("tutorialHints") > 0)
        {
            original.exitPrompt.gameObject.SetActive(false);
            tut.exitPrompt.text = "(" + (InputManager.keyboardAndMouse ? "ESC" : "START") + " or " + (InputManager.keyboardAndMouse ? "X" : "BACK") + " to close tutorial)";
        }



        var popup = tut;

        if (playVideo)
        {
            // An item without a video opens at once with no delay. A video is loaded
            // asynchronously on the copy, so the loading coroutine belongs to that copy.
            if (!data.hasTutorialVideo)
                popup.delay = 0;
            else
            {
                var request = data.LoadVideoAsync();
                popup.StartCoroutine(PlayVideoOnReady(popup, request));
            }
        }

        tut.OpenWindow();

        return tut;
    }

    static public Coroutine PlayVideoCoroutine { get; set; }

    /// <summary>
    /// Polls every frame until the request is done; coroutines resumed by yield return null still
    /// run while the time scale is 0. It then sets the clip, logs errors and starts playback from
    /// prepareCompleted. The handlers are added on each call, and the asset must be a VideoClip.
    /// </summary>
    static public IEnumerator PlayVideoOnReady(TutorialPopup popup, ResourceRequest clip)
    {
        while (!clip.isDone)
        {
            yield return null;
        }
        var videoClip = (VideoClip)clip.asset;
        popup.videoPlayer.clip = videoClip;


        popup.videoPlayer.errorReceived += delegate (VideoPlayer problemPlayer, string error)
        {
            Debug.Log($"Popup problem: {problemPlayer.name}");
            Debug.Log($"{error}");
        };

        popup.videoPlayer.prepareCompleted += delegate (VideoPlayer problemPlayer)
        {
            problemPlayer.Play();
        };

        popup.videoPlayer.Pause();
        popup.videoPlayer.Prepare();
    }

    static public void PlayOpenSound(CollectableItemData.Rarity rarity)
    {
    }

    /// <summary>
    /// Acts only if nameIndex + "Active" has not been seen; otherwise it returns the GUIManager
    /// popup untouched. An item freezes time, uses a copy with at least 0.25 s delay and looks up
    /// video data by title.
    /// </summary>
    static public TutorialPopup ActivatePopUp(string nameIndex, string descIndex, Sprite sprite, float delay = 0.5f, string addendum = "", CollectableItemData cItemData = null)
    {
        collectedThisFrame = false;

        var tut = GUIManager.instance.tutorialPopup;
        tut.delay = delay;

        if (!TutorialCollection.Seen(nameIndex + "Active"))
        {
            tut.spawnedTime = Time.timeSinceLevelLoad;
            tut.SetCopy(nameIndex, descIndex, sprite, addendum);
            CrabFile.TutorialSeen(nameIndex, false);
            bool playVideo = false;

            if (cItemData != null)
            {
                PlayOpenSound(cItemData.rarity);

                Time.timeScale = 0;
                playVideo = true;
            }



            var popup = playVideo ? tut.Duplicate<TutorialPopup>("videoTut", null) : tut;

            popup.exitPrompt.text = "(" + (InputManager.keyboardAndMouse ? "ESC" : "START") + " or " + (InputManager.keyboardAndMouse ? "X" : "BACK") + " to close tutorial)";

            if (playVideo)
            {
                if (popup.delay < 0.25f)
                    popup.delay = 0.25f;

                popup.data = TutorialData.database.Find(d => d.title == nameIndex);

                var request = popup.data.LoadVideoAsync();

                popup.StartCoroutine(PlayVideoOnReady(popup, request));
            }

            popup.OpenWindow();

            return popup;
        }

        return tut;
    }

    static public IEnumerator ActivatePopUpRoutine(TutorialCollection.Tutorials tutorial, float delay = 0, bool mini = false, bool assist = false, bool yieldForWindows = false)
    {
        // Waits each frame until no popup is active, then activates exactly as the enum overload
        // does.
        while (activePanelCount != 0)
            yield return null;


        TutorialCollection collection = GUIManager.instance.tutorialPopup.tutorials;
        TutorialData data;
        if (assist)
            data = collection.GetPopup(tutorial);
        else
            data = collection.GetPopup(tutorial);


        TutorialPopup tut = ActivatePopUp(data, delay, mini, assist, yieldForWindows: yieldForWindows);
        yield break;
    }

    static public void ActivatePopUp(SkillWorldUnlocks itemUnlock, float delay = 0)
    {

    }

    static public bool canary;
    static public string canaryText;
    static public bool collectedThisFrame;
    static public int popupCounter;
    /// <summary>
    /// Scans all TutorialPopup objects on each read. FindObjectsOfType skips inactive objects, so
    /// deactivated popups are not counted.
    /// </summary>
    static public int activePanelCount { get { return FindObjectsOfType<TutorialPopup>().Count(p => p.windowActive); } }

    static public TutorialPopup MiniPopup
    {
        get
        {
            // Returns null unless the mini popup exists and is currently active.
            return GUIManager.instance.tutorialPopupMini && GUIManager.instance.tutorialPopupMini.windowActive ? GUIManager.instance.tutorialPopupMini : null;
        }
    }

    /// <summary>
    /// waiter is true while SpawnPopUpRoutine runs. While externalDelayer is set, that routine's
    /// timed waits are stretched and yieldForWindows is forced on.
    /// </summary>
    public bool waiter;
    public bool externalDelayer;
    public bool finishedClosing;
    public bool buttonFillCancel;
    public GameObject fader;
    public TutorialSidePrompt tutorial;
    public Saliency.SaliencyPopup attachedSaliencePopup;
    public TutorialPopup last { get { return previousWindow as TutorialPopup; } }

    public void SetFromData(TutorialData data, bool mini, float delay)
    {
        // Marks the data unlocked and seen (not completed). The image is hidden for mini popups
        // and for data flagged forceMini.
        this.data = data;
        this.delay = delay;
        data.unlocked = true;
        CrabFile.TutorialSeen(data.tutorialType.ToString(), false);
        type.key = data.tutorialCategory.ToString();
        title.key = data.title;
        body.key = data.copy;
        image.sprite = data.picture;
        image.gameObject.SetActive(!mini && !data.forceMini);
    }

    public T Duplicate<T>(string name, Transform parent) where T : MenuWindow
    {
        // Copies the whole GameObject under the given parent, or this object's parent when none is
        // given, and activates it in case the source was inactive.
        T copy = Instantiate(gameObject, parent ? parent : transform.parent).GetComponent<T>();
        copy.name = name;
        copy.gameObject.SetActive(true);
        return copy;
    }

    public Selectable prevSelectedElement;

    public override MenuWindow OpenWindow()
    {
        // Every opening freezes time, including the reopening of a previous popup from
        // FinishClosing.
        Time.timeScale = 0;
        return base.OpenWindow();
    }

    public override void FinishClosing()
    {
        var completer = videoPlayer.GetComponent<CompleteOnEvents>();
        if (completer != null) completer.Complete();

        if (videoRenderTextureHolder != null)
            Destroy(videoRenderTextureHolder.gameObject);

        if (VideoPlayingCoroutine != null)
            StopCoroutine(VideoPlayingCoroutine);


        canary = false;
        confirmPressed = false;

        // The previous popup is reopened without selecting anything unless button 2 is held.
        if (last)
        {
            if (!last.doNotSelectOnOpen)
            {
                if (!ReInput.players.GetPlayer(0).GetButton(2))
                    last.doNotSelectOnOpen = true;
            }


            last.OpenWindow();
        }

        // popupCounter holds the frame after the last close. If popup A closes on frame 100, it
        // stores 101. If B finishes closing on frame 101, the time scale stays as it is and only
        // FMOD's PausedSpeed is updated; otherwise time resumes when there is no previous popup.
        if (popupCounter == Time.renderedFrameCount)
        {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("PausedSpeed", Time.timeScale, false);
        }
        else if (!last)
        {
            Time.timeScale = 1;

        }


        // Not recorded while a spawn routine is waiting, during cutscenes, or for popups tied to a
        // side prompt.
        if (!waiter && !GUIManager.instance.cutsceneMode && tutorial == null)
        {
            popupCounter = Time.renderedFrameCount + 1;
        }

        // Closed, it lies at full size again for its next opening
        finishedClosing = false;
        transform.localScale = Vector3.one;
        base.FinishClosing();




    }



    public bool IsYielding(bool yieldForWindows)
    {
        // True while any popup is active, or, when yieldForWindows is set, while any GUI window is
        // open.
        return (activePanelCount != 0 || (yieldForWindows && GUIManager.instance.windowOpen));
    }

    /// <summary>
    /// Shows a tutorial by key once the screen is free. The seen check is repeated after each wait
    /// because another popup may have marked it meanwhile. The delay is at least 0.25 s. Video
    /// tutorials add 1 s, but a rarity replaces that with a fixed value: Rare gives 2 s whatever
    /// delay was passed.
    /// </summary>
    public IEnumerator SpawnPopUpRoutine(string nameIndex, string descIndex, Sprite sprite, float delay = 0, string addendum = "", bool yieldForWindows = false, CollectableItemData.Rarity rarity = CollectableItemData.Rarity.None, IEnumerator coroutineToRunAfterDelay = null, bool useLocIndex = false)
    {
        waiter = true;

        while ((IsYielding(yieldForWindows)))
            yield return null;

        if (TutorialCollection.Seen(nameIndex + "Active"))
        {
            waiter = false;
            yield break;
        }

        collectedThisFrame = false;

        bool hasVideo = TutorialData.database.Exists(d => d.title == nameIndex && d.hasTutorialVideo);

        PlayOpenSound(rarity);

        if (delay < 0.25f)
            delay = 0.25f;

        if (hasVideo)
        {
            if (rarity == CollectableItemData.Rarity.None)
                delay += 1f;
            else
            {
                delay += 1f;
                switch (rarity)
                {
                    case CollectableItemData.Rarity.Common:
                        delay = 0.5f;
                        break;
                    case CollectableItemData.Rarity.Uncommon:
                        delay = 1.5f;
                        break;
                    case CollectableItemData.Rarity.Rare:
                        delay = 2f;
                        break;
                    case CollectableItemData.Rarity.Epic:
                        delay = 3f;
                        break;
                    case CollectableItemData.Rarity.Legendary:
                        delay = 5f;
                        break;
                    default:
                        break;
                }
            }
        }

        // Pauses FMOD's PausedSpeed, then waits 0.2 unscaled seconds; each frame that
        // externalDelayer is set pushes the deadline back.
        FMODUnity.RuntimeManager.StudioSystem.setParameterByName("PausedSpeed", 0, false);

        if (externalDelayer)
        {
            yieldForWindows = true;
        }

        float time = Time.unscaledTime;

        while (Time.unscaledTime < time + 0.2f)
        {
            if (externalDelayer)
                time += Time.unscaledDeltaTime;

            yield return null;
        }

        GUIManager.instance.EnableHUD(true);

        while ((IsYielding(yieldForWindows)))
            yield return null;

        if (TutorialCollection.Seen(nameIndex + "Active"))
        {
            waiter = false;
            yield break;
        }

        // Waiting for windows adds another unscaled second before the popup shows.
        if (yieldForWindows)
        {
            time = Time.unscaledTime;

            while (Time.unscaledTime < time + 1f)
            {
                if (externalDelayer)
                    time += Time.unscaledDeltaTime;

                yield return null;
            }
        }

        if (TutorialCollection.Seen(nameIndex + "Active"))
        {
            waiter = false;
            yield break;
        }

        externalDelayer = false;

        spawnedTime = Time.timeSinceLevelLoad;
        SetCopy(nameIndex, descIndex, sprite, addendum, useLocIndex);
        CrabFile.TutorialSeen(nameIndex, false);

        bool playVideo = hasVideo;

        if (coroutineToRunAfterDelay != null)
            StartCoroutine(coroutineToRunAfterDelay);

        // The copy is set and marked seen first; the video or window then waits until the time
        // scale is non-zero.
        while (Time.timeScale == 0)
            yield return null;


        if (!videoPlayer)
            playVideo = false;

        if (playVideo)
        {
            data = TutorialData.database.Find(d => d.title == nameIndex && d.hasTutorialVideo);
            if (CrabFile.current.GetAssistInt("tutorialHints") > 0)
            {
                exitPrompt.gameObject.SetActive(false);
                var popup = GUIManager.instance.tutorialPopupAssist;
                // The assist popup is given references to this popup's text and image components,
                // not copies. Its delay is shortened by two scaled frames.
                popup.type = type;
                popup.title = title;
                popup.body = body;
                popup.image = image;
                popup.exitPrompt.text = "(" + (InputManager.keyboardAndMouse ? "ESC" : "START") + " or " + (InputManager.keyboardAndMouse ? "X" : "BACK") + " to close tutorial)";

                delay -= Time.deltaTime * 2;

                popup.delay = delay;

                // An open mini popup is hidden, has its fill cancelled and is destroyed after 5 s.
                if (MiniPopup)
                {
                    waiter = false;
                    MiniPopup.image.color = MiniPopup.image.color.Change(a: 0);
                    MiniPopup.title.gameObject.SetActive(false);
                    MiniPopup.body.gameObject.SetActive(false);
                    MiniPopup.buttonFillCancel = true;
                    Destroy(MiniPopup.gameObject, 5f);
                }


                var request = data.LoadVideoAsync();

                popup.StartCoroutine(PlayVideoOnReady(popup, request));

                popup.OpenWindow();
            }
            else
            {

                // Without hints, a "videoTut" copy plays the video. It inherits the side prompt,
                // and the prompt is told which popup it spawned.
                var popup = Duplicate<TutorialPopup>("videoTut", null);

                popup.exitPrompt.text = "(" + (InputManager.keyboardAndMouse ? "ESC" : "START") + " or " + (InputManager.keyboardAndMouse ? "X" : "BACK") + " to close tutorial)";

                popup.delay = delay;

                var request = data.LoadVideoAsync();

                popup.StartCoroutine(PlayVideoOnReady(popup, request));

                popup.tutorial = this.tutorial;

                if (this.tutorial)
                    this.tutorial.spawnedPop = popup;

                popup.OpenWindow();
            }
        }
        else
        {
            // Without a video, any attached salience popup is deactivated and this popup opens
            // itself.
            attachedSaliencePopup?.Deactivate();
            OpenWindow();
        }

        waiter = false;
        yield break;
    }

    public void SetTypeCopy(string index)
    {
        // Index "3" gives the key "CollectableItems/ItemTypes/CollectableItem3_Item".
        type.key = "CollectableItems/ItemTypes/CollectableItem" + index + "_Item";
        type.UpdateMessage();
    }

    public void SetCopy(string nameIndex, string descIndex, Sprite sprite, string addendum = "", bool useNameIndex = false)
    {
        // Keys get the "Locations/" prefix when useNameIndex is set, otherwise
        // "CollectableItems/"; for example, "Foo" becomes "CollectableItems/Foo".
        title.key = (useNameIndex ? "Locations/" : "CollectableItems/") + nameIndex;
        title.UpdateMessage();
        body.key = (useNameIndex ? "Locations/" : "CollectableItems/") + descIndex;
        body.UpdateMessage();


        AppendBodyText(addendum);
        image.sprite = sprite;
    }

    public void AppendBodyText(string addendum)
    {
        // The addendum is only checked for emptiness and used in the Assign to Port line. The text
        // worked on is the body's current text after the first "[ADDENDUM]" marker, with line
        // breaks inserted before known phrases.
        if (addendum != "")
        {
            string[] stringSeparators = new string[] { "[ADDENDUM]" };
            var text = body.text.Split(stringSeparators, StringSplitOptions.None);

            // With no marker, the second part becomes the marker itself. With several markers,
            // text beyond the second is dropped: "A[ADDENDUM]B[ADDENDUM]C" keeps A and B.
            if (text.Length == 1)
            {
                text = new string[] { text[0], "[ADDENDUM]" };
            }


            text[1] = text[1].Replace("{StackOn?}", "\n");
            text[1] = text[1].Replace("[Tag]", "\n");
            text[1] = text[1].Replace("{Property 0}", "");
            text[1] = text[1].Replace("Equip your shell to get bonus stats at zone exit.", "\nEquip your shell to get bonus stats at zone exit.");
            text[1] = text[1].Replace("Take them with you, or leave them as tribute.", "\nTake them with you, or leave them as tribute.");
            text[1] = text[1].Replace("Crumble soots except these.", "\nCrumble soots except these.");
            text[1] = text[1].Replace("Show quick hud elements.", "\nShow quick window elements.");
            text[1] = text[1].Replace("Show advanced hud elements.", "\nShow advanced window elements.");
            text[1] = text[1].Replace("Show full hud elements.", "\nShow full window elements.");
            text[1] = text[1].Replace("Assign {Property_0} to Port?", $"\nAssign {addendum} to Port?");
            text[1] = text[1].Replace("Assign to Port?", $"\nAssign ? to Port?");
            text[1] = text[1].Replace("Hold one L3 Stick and one R3 Stick down until prompted to activate this ability, move sticks towards directions below to set.", "\nHold one L3 Stick and one R3 Stick down until prompted to activate this ability, move sticks towards directions below to set.");
            text[1] = text[1].Replace("Hold a directional button or key below until prompted to activate this ability.", "\nHold a directional button or key below until prompted to activate this ability.");
            text[1] = text[1].Replace("Interact with seated Pearlescents to use their abilities in areas you've already visited.", "\nInteract with seated Pearlescents to use their abilities in areas you've already visited.");
            text[1] = text[1].Replace("Allows you to use the abilities of characters seated at Pearlescent rods in places you've already been.\n\nThe adaptive ability link is uneasily stored in your shell.", "Allows you to use the abilities of characters seated at Pearlescent rods in places you've already been. The adaptive ability link is uneasily stored in your shell.");
            text[1] = text[1].Replace("If highlighted, the ability won't get triggered when killing some enemies.", "\nIf highlighted, the ability won't get triggered when killing some enemies.");
            text[1] = text[1].Replace("This Shell Core cannot be placed in spaces that can't hold a Rune.", "\nThis Shell Core cannot be placed in spaces that can't hold a Rune.");
text[1] = text[1].Replace("If there's a Rune in its space which can hold it, both get equipped.", "\nIf there's a Rune in its space which can hold it, both get equipped.");
text[1] = text[1].Replace("Filter: {Property 0}", "");
            text[1] = text[1].Replace("///", "");
            // Outer newlines are trimmed so breaks inserted at the edges add no blank lines.
            text[1] = text[1].TrimEnd('\n');
            text[1] = text[1].TrimStart('\n');
            // The rebuilt string is written into the key, not the text, so UpdateMessage resolves
            // it as a key.
            body.key = text[0] + "\n[ADDENDUM]" + text[1];
            body.UpdateMessage();
        }

    }

    public bool confirmPressed;

    public bool confirmButtonPressed
    {
        get
        {
            return ReInput.players.GetPlayer(0).GetButtonDown("MenuConfirm");
        }
    }

    public bool confirmButtonHeld
    {
        get
        {
            return ReInput.players.GetPlayer(0).GetButton("MenuConfirm");
        }
    }

    public FMOD.Studio.EventInstance confirmLoopInstance;
    public bool playingLoop = false;
    /// <summary>
    /// While confirm is pressed, the fill and its loop sound run until the bar completes and closes
    /// the popup. Then, while active, the delay counts down and the panel is shown or hidden. While
    /// closing, the fill decays and the window shrinks.
    /// </summary>
    public override void UpdateInput()
    {
        if (confirmPressed)
        {
            buttonFillAmount = Mathf.Lerp(buttonFillAmount, 1f, buttonFillRate * Time.unscaledDeltaTime);

            // The loop sound starts once per press, with its Difficulty label fixed by whether
            // confirm was held at that moment. Its callback releases the instance when it stops.
            if (!playingLoop)
            {
                playingLoop = true;
                FMOD.Studio.EVENT_CALLBACK_MASK flags = FMOD.Studio.EVENT_CALLBACK_MASK.STOPPED;
                FMOD.Studio.EVENT_CALLBACK stopped = delegate (FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr instance, IntPtr parameterPtr)
                {
                    if (type == FMOD.Studio.EVENT_CALLBACK_TYPE.STOPPED)
                        confirmLoopInstance.release();

                    return FMOD.RESULT.OK;
                };

                confirmLoopInstance = RuntimeManager.CreateInstance("event:/UI/Tutorial/Segment Fill Loop");
                confirmLoopInstance.setCallback(stopped, flags);
                confirmLoopInstance.start();
                confirmLoopInstance.setParameterByName("Amount", 0);
                confirmLoopInstance.setParameterByNameWithLabel("Difficulty", confirmButtonHeld ? "Hold" : "Press", false);
            }

            // Completes once the fill passes 0.99: it snaps to 1, fades the loop out, selects the
            // exit button and closes.
            if (buttonFillAmount + 0.01f > 1)
            {
                buttonFillAmount = 1;
                buttonFill.fillAmount = buttonFillAmount;
                confirmLoopInstance.setParameterByName("Amount", buttonFillAmount, false);
                confirmLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                SelectButtonStatic(exitButton.GetComponent<ButtonFlag>());
                Close();
            }
        }

        buttonFill.fillAmount = buttonFillAmount;

        if (windowActive)
        {
            if (!VisualUpdater.visualFrozen)
                delay = Mathf.Clamp(delay - Time.unscaledDeltaTime, 0f, Mathf.Infinity);

            // With a split-screen or on-top salience popup, the panel is hidden and the fill
            // decays. After the delay, a fresh confirm press stops the loop at once and selects
            // the exit button.
            if (attachedSaliencePopup != null && (attachedSaliencePopup.verticalSplit || attachedSaliencePopup.onTop))
            {
                if (buttonFillAmount > 0)
                    buttonFillAmount = Mathf.Lerp(buttonFillAmount, 0, buttonFillRate * Time.deltaTime);

                if (buttonFillAmount < 0.025f)
                    buttonFillAmount = 0;

                panel.gameObject.SetActive(false);
                if ((confirmPressed || confirmButtonPressed) && delay <= 0)
                {
                    if (!confirmPressed)
                    {
                        confirmLoopInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                        confirmLoopInstance.release();
                        playingLoop = false;
                    }

                    confirmPressed = false;
                    SelectButtonStatic(exitButton.GetComponent<ButtonFlag>());
                }

                return;
            }
            else
            {
                panel.gameObject.SetActive(true);
                // The exit button is shown only while canDisappear is true.
                if (exitButton) exitButton.gameObject.SetActive(canDisappear);
                if (onCompleteMessage.Length > 0) body.SetText(onCompleteMessage.ToString());
                return;
            }

        }
        else
        {
            if (closing)
            {
                if (videoRenderTextureHolder != null)
                    Destroy(videoRenderTextureHolder.gameObject);

                // While closing, the fill decays at twice the rate.
                if (buttonFillAmount > 0)
                    buttonFillAmount = Mathf.Lerp(buttonFillAmount, 0, (buttonFillRate * 2) * Time.deltaTime);

                if (buttonFillAmount < 0.025f)
                    buttonFillAmount = 0;

                // Scales the fader by the inverse of the window's world scale; at lossy scale 0.5
                // it gets 2.
                fader.transform.localScale = new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1f);
                windowActive = false;
                finishedClosing = true;

                RectTransform rt = GetComponent<RectTransform>();
                rt.pivot = new Vector2(0.5f, 0.5f);



                // These scaled-time lerps do nothing while the time scale is 0, since
                // Time.deltaTime is then 0.
                rt.localScale = Vector3.Lerp(rt.localScale, new Vector3(0f, 0.5f, 0.5f), 1f * Time.deltaTime);
                rt.localScale = Vector3.Lerp(rt.localScale, new Vector3(0f, 0f, 0f), 1f * Time.deltaTime);
                // It shrinks on the unscaled time too, to zero: it holds the time scale at 0 until it has closed
                rt.localScale = Vector3.MoveTowards(rt.localScale, Vector3.zero, 4f * Time.unscaledDeltaTime);

                if (Mathf.Approximately(rt.localScale.z, 0f))
                    rt.localScale = new Vector3(0, 0, 0);


                // MoveTowards moves 4 units per second along the scale vector, so shrinking from
                // (1, 1, 1), length about 1.73, takes about 0.43 s.
                if (Mathf.Approximately(rt.localScale.x, 0f) && Mathf.Approximately(rt.localScale.y, 0f) && Mathf.Approximately(rt.localScale.z, 0f))
                {
                    FinishClosing();
                }
            }
        }

    }

    public override bool closePressed
    {
        get
        {
            // Not read from input. It is true when there is no previous popup, or when the
            // previous one points back here and that popup's salience type is not CallEvent and
            // its side prompt spawned this popup. It is only ever true when no side prompt is
            // attached.
            return (!last || last?.last == this && last.attachedSaliencePopup?.type != Saliency.SaliencyPopup.SaliencyType.CallEvent && last.tutorial?.spawnedPop == this) && (!tutorial);
        }
    }

    public override IEnumerator CustomCloseRoutine()
    {
        // Captured before closing starts, so ExitWindow children can tell a confirm-driven close
        // from any other.
        bool pressed = confirmPressed;
        closing = true;
        windowActive = false;

        while (!finishedClosing)
        {
            yield return null;
        }

        var allExit = GetComponentsInChildren<ExitWindow>(true);

        // Children run their completion with DestroyAndRunWhenDone after a confirm close, and just
        // DestroySelf otherwise.
        foreach (var exit in allExit)
        {
            if (pressed)
                exit.DestroyAndRunWhenDone();
            else
                exit.DestroySelf();
        }

        while (transform.localScale != Vector3.zero)
        {
            yield return null;
        }


        confirmPressed = false;
        gameObject.SetActive(false);

        while (Time.timeScale == 0)
        {
            yield return null;
        }

        Destroy(gameObject);
        yield break;
    }

    public void SetFromIndex(int index)
    {
        // Fills the same fields as SetFromData by collection index, without marking the tutorial
        // unlocked or seen.
        TutorialData data = tutorials.tutorials[index];
        type.key = data.tutorialCategory.ToString();
        title.key = data.title;
        body.key = data.copy;
        image.sprite = data.picture;
    }

    /// <summary>
    /// Time since level load at which the popup was filled, set by the key-based overload and
    /// SpawnPopUpRoutine.
    /// </summary>
    public float spawnedTime;
}
