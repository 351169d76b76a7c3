/*
 * Extends a UI Selectable with click, select and hover behaviour, and chooses the names of the UI
 * sounds to play. Awake registers the Selectable in a static map and OnDestroy removes it, so
 * other code can find the flag from a raw Selectable. OnEnable stamps the current frame. OnClick
 * and PlayPushSound both compare against that stamp, so a press that arrives with the enable does
 * nothing. OnClick runs its listeners and then picks a confirm sound name, and PlayPushSound plays
 * whatever pushSound holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using FMODUnity;
using NaughtyAttributes;

public class ButtonFlag : MonoBehaviour, ISelectHandler, IPointerEnterHandler {
    /// <summary>
    /// Must be assigned before Awake: the static map uses it as a key, and a null key makes both
    /// Add and the indexer throw.
    /// </summary>
    public Selectable button;

    public bool interactable
    {
        get
        {
            return button.interactable;
        }
        set
        {
            button.interactable = value;
        }
    }

    public UnityEvent onSelect, onClick, onEnter;

    [BoxGroup("Navigation")]
    public bool ignoreParentNavigation;

    [BoxGroup("Sounds")]
    public bool playSelectSound;
    [BoxGroup("Sounds")]
    public bool playPushSound;
    [ShowIf("playSelectSound")]
    [BoxGroup("Sounds")]
    public string selectSound;
    [ShowIf("playPushSound")]
    [BoxGroup("Sounds")]
    public string pushSound;
    [BoxGroup("Sounds")]
    public string clickSound;

    [BoxGroup("Label")]
    public TextMeshProUGUI label;
    [BoxGroup("Label")]
    public string labelID;
    public LocalizedText localizedText { get { return label as LocalizedText; } }

    public bool blockControllerSelect;

    /// <summary>
    /// Time.frameCount at the last OnEnable; OnClick drops clicks until two frames have passed, and
    /// PlayPushSound stays silent on this frame.
    /// </summary>
    public int frameEnabled;

    public bool clicked;

    // The button's window has the input: it is on top and menu input isn't blocked.
    public bool control {
        get {
            MenuWindow w = GetComponentInParent<MenuWindow>();
            return !F.menuInputBlocked && (w == null || w.isOnTop);
        }
    }

    /// <summary>
    /// Shared by all flags: maps each registered Selectable to one flag.
    /// </summary>
    public static Dictionary<Selectable, ButtonFlag> SELECTABLETOBUTTONFLAG = new Dictionary<Selectable, ButtonFlag>();

    /// <summary>
    /// Frame of the last click that chose a sound. It starts at -1, so the first click counts as
    /// long ago.
    /// </summary>
    public static int lastPlayedConfirmSound = -1;

    public virtual void Awake() {
        // Add throws when the Selectable is already a key, so the catch overwrites the entry and
        // the latest Awake wins.
        try {
            SELECTABLETOBUTTONFLAG.Add(button, this);
        } catch {
            SELECTABLETOBUTTONFLAG[button] = this;
        }
    }

    public void OnDestroy() {
        SELECTABLETOBUTTONFLAG.Remove(button);
    }

    /// <summary>
    /// Returns null for a Selectable that no flag has registered.
    /// </summary>
    public static ButtonFlag GetButtonFlagFromSelectable(Selectable s) {
        if (SELECTABLETOBUTTONFLAG.ContainsKey(s))
            return SELECTABLETOBUTTONFLAG[s];
        return null;
    }

    public virtual void OnEnable() {
        frameEnabled = Time.frameCount;
    }

    public virtual void Update() {

    }

    [NaughtyAttributes.Button]
    public void AutoSetup() {
        UIEventFlag eventFlag = GetComponent<UIEventFlag>();
        if (!eventFlag) eventFlag = gameObject.AddComponent<UIEventFlag>();
        // Cuts everything from the first '(' and appends the label text: "Button (1)" with label
        // "Start" becomes "Button   [Start]".
        gameObject.name = gameObject.name.Split('(')[0] + "  [" + label.text + "]";
        // A new event replaces any earlier listeners, so after setup, selection only plays the
        // push sound, which is set to UI_Move below.
        eventFlag.onSelected = new UnityEvent();
        eventFlag.onSelected.AddListener(PlayPushSound);
        playPushSound = true;
        pushSound = "UI_Move";

        SetLayoutGroupTargets setLayoutGroupTargets = GetComponent<SetLayoutGroupTargets>();
        if (!setLayoutGroupTargets) setLayoutGroupTargets = gameObject.AddComponent<SetLayoutGroupTargets>();
        setLayoutGroupTargets.layoutGroupScript = null;

    }

    public virtual void Initialize() {
    }

    /// <summary>
    /// Hovering selects the button, so mouse and controller go through the same select path; a
    /// missing or disabled button ignores the pointer.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        if (button && button.interactable)
            button.Select();
    }

    public void OnSelect() {
        OnSelect(null);
    }
    /// <summary>
    /// Plays the fixed UI_Move event whatever playSelectSound and selectSound hold; subclasses can
    /// override this.
    /// </summary>
    public virtual void OnSelect(BaseEventData eventData) {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Move");
    }

    public virtual void OnClick() {
        OnClick(false);
    }

    public virtual void OnClick(bool ignoreSounds) {
        // Example: if the flag was enabled on frame 100, a click on frame 101 gives 1 and is
        // dropped, while one on frame 102 goes through.
        if (Time.frameCount - frameEnabled <= 1)
            return;
        clicked = true;
        onClick.Invoke();


        if (!ignoreSounds) {
            // Names other than UI_Move, UI_Accept and UI_Cancel are replaced: UI_Proceed if the
            // last confirm was more than 5 frames ago, otherwise UI_Select. With the last confirm
            // at frame 200, a click at 203 gets UI_Select and one at 210 gets UI_Proceed. Only the
            // name is chosen here; PlayPushSound plays it.
            if (pushSound != "UI_Move" && pushSound != "UI_Accept" && pushSound != "UI_Cancel")
                pushSound = (Time.frameCount - lastPlayedConfirmSound > 5) ? "UI_Proceed" : "UI_Select";
            lastPlayedConfirmSound = Time.frameCount;
        }
    }

    public void PlayPushSound() {
        // Silent while playPushSound is off and on the frame the flag was enabled.
        if (playPushSound && Time.frameCount - frameEnabled > 0) {
            RuntimeManager.PlayOneShot("event:/SFX/UI/" + pushSound);
        }
    }

    /// <summary>
    /// Steps about duration / 0.1 times, 0.01 s of real time apart, so the time scale doesn't slow
    /// it. Each step adds power * sin(timer * 150) to x, so the offsets accumulate. Power is
    /// truncated to an int after each decay: 10 with decayRate 0.5 goes 10, 5, 2, 1, 0.
    /// </summary>
    public IEnumerator ShakeXRoutine(float duration, int power, float decayRate, RectTransform obj) {
        float timer = duration;
        while (timer > 0) {
            Vector2 v = obj.anchoredPosition;
            v.x += power * Mathf.Sin(timer * 150);
            obj.anchoredPosition = v;

            timer -= 0.1f;
            power = (int)(power * decayRate);
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }
}
