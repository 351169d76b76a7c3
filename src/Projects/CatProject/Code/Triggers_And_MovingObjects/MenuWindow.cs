/*
 * MenuWindow runs one UI window's open and close cycle, and MenuElement is a selectable part of
 * such a window. Open activates baseObject, moves the window to the end of GUIManager's
 * menuWindowStack and starts OpenRoutine: sound, draw order, the overridable CustomOpenRoutine,
 * then selection setup. Each frame, Update counts frames spent on top, polls the Cancel button to
 * close, and can close a blocked previous window. Close runs CloseRoutine: CustomCloseRoutine
 * clears windowActive and may fade, then FinishClosing deactivates baseObject and restores the
 * remembered selection. isOnTop is worked out from whichever object the EventSystem has selected,
 * and both windows and elements depend on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belvinia.Attributes;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NaughtyAttributes;
using UnityEngine.Events;
using FMODUnity;
using Rewired;

/// <summary>
/// Subclasses override Initialize, which runs on every enable, and HandleInput, which runs only
/// while this element is the active selection.
/// </summary>
public class MenuElement : MonoBehaviour {
    /// <summary>
    /// Update reads this through window to check isOnTop, so it has to be assigned before the
    /// element updates.
    /// </summary>
    public MenuWindow _w;
    public MenuWindow window {
        get {
            return _w;
        }
    }

    [SerializeField]
    public Selectable _startingSelectedObject;

    public virtual void OnEnable() {
        Initialize();
    }
    public virtual void Initialize() {
        
    }

    /// <summary>
    /// Only returns the starting selectable; the EventSystem selection is not changed here.
    /// </summary>
    public virtual Selectable Select() {
        return GetStartingSelectedObject();
    }

    public virtual Selectable GetStartingSelectedObject() {
        return _startingSelectedObject;
    }

    public void SetStartingSelectedObject(Selectable s) {
        _startingSelectedObject = s;
    }
    
    public virtual void Update() {
        // The element's own GameObject has to be the selected object, so a selected child button
        // does not count, and its window has to hold the selection.
        if (EventSystem.current.currentSelectedGameObject == gameObject && window.isOnTop) {
            HandleInput();
        }
    }

    public virtual void HandleInput() {
        
    }
}

public class MenuWindow : MonoBehaviour {
    
    [BoxGroup("Menu Window")]
    public string displayName;
    [BoxGroup("Menu Window")]
    public Canvas canvas;
    [ReadOnly, BoxGroup("Menu Window")]
    [SerializeField]
    public bool windowActive;
    
    [BoxGroup("Window attributes")]
    public bool isPersistentWindow; // if true, this menu remains active through the deactivation of other windows and only closes when specifically told to.
    [BoxGroup("Window attributes")]
    public bool preventManualClosing;
    [BoxGroup("Window attributes")]
    public bool pauseWhileOpen;
    [BoxGroup("Window attributes")]
    public bool blockInputWhileOpen;
    [BoxGroup("Window attributes")]
    public bool blockPreviousWindowClosing;
    [BoxGroup("Window attributes")]
    public bool hideUIWhileOpen;
    [BoxGroup("Window attributes")]
    public bool showMouseWhileOpen;
    [BoxGroup("Window attributes")]
    public bool hideOtherWindowsWhileOpen;
    [BoxGroup("Window attributes")]
    public bool hideOtherWindowsWhileOpenFORCED;
    [BoxGroup("Window attributes")]
    public bool preventHidingFromOtherWindows;
    [BoxGroup("Window attributes")]
    public bool useWindowContainer;
    [BoxGroup("Window attributes")]
    public bool showMicroplastics;
    [BoxGroup("Window attributes")]
    public bool showUmamiCrystals;
    [BoxGroup("Window attributes")]
    [ShowIf("hideOtherWindowsWhileOpen")]
    public bool zeroOutWindowedPos;

    [BoxGroup("Window attributes")]
    public bool forceSelectOnClose;
    [BoxGroup("Window attributes")]
    public bool neverHideCursor;
    [BoxGroup("Window attributes")]
    public bool defaultSelectableOnTop = true;
    [BoxGroup("Window attributes")]
    public bool allowUpDownLeftRight = true;
    [BoxGroup("Window attributes")]
    public bool blurGameplay;
    [BoxGroup("Window attributes"), ShowIf("blurGameplay")]
    public float blurGameplayWeight = 1;

    [BoxGroup("Juice")]
    public string openAnimation;
    [BoxGroup("Juice")]
    public string closeAnimation;

    [BoxGroup("Juice")]
    public CanvasGroup canvasGroup;
    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public bool canvasFadeIn;
    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public bool canvasFadeOut;
    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public float canvasFadeInTime;
    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public float canvasFadeOutTime;

    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public float canvasScaleInSize;
    [BoxGroup("Juice"), ShowIf("showCanvasGroup")]
    public float canvasScaleOutSize;
    
    [BoxGroup("Events")]
    public UnityEvent OnWindowOpened;
    [BoxGroup("Events")]
    public UnityEvent OnWindowCancelled;

    public Animator animator;

    public bool hidAtStart;

    public Transform originalParent;

    [SerializeField, HideInInspector]
    public GameObject previousSelectedObject;

    [BoxGroup("Sounds")]
    public string openSound;
    [BoxGroup("Sounds")]
    public string closeSound;
    [BoxGroup("Sounds")]
    public bool playCloseSound = true;

    public MenuWindow previousWindow;

    [SerializeField, HideIf("hasStartingElement")]
    public Selectable _startingSelectedObject;
    
    [HideIf("hasStartingSelectable")]
    public MenuElement startingSelectedElement;

    public bool tryClickStartingSelectedObject;

    [BoxGroup("Extra nonsense")]
    public bool rememberPreviousSelection = true;

    [ReadOnly, SerializeField]
    public int framesSpentOnTop;

    [BoxGroup("Extra nonsense")]
    public bool doNotSelectOnOpen;

    public bool closing;

    public bool selected; // Set by windows whose list takes the selection on opening

    public float menuCloseTime;

    public bool showCanvasGroup => canvasFadeIn || canvasFadeOut;

    public virtual void Awake() {
        // Falls back to a Canvas on the same GameObject when none was assigned in the inspector.
        if (canvas == null) {
            canvas = GetComponent<Canvas>();
        }
    }


    [Button]
    public void SetInactive() {
        windowActive = false;
        if (canvas) {
            canvas.enabled = false;
        }
        transform.SetParent(originalParent);
    }

    [Button]
    // Force initialization, usually doesn't need to be called unless another script needs access to the window before the Start function has run
    public virtual void Init() {
        if (originalParent == null) {
            originalParent = transform.parent;
        }
    }

    /// <summary>
    /// True if either a starting element or a direct starting selectable is set; the inspector uses
    /// it to hide the starting element field.
    /// </summary>
    public bool hasStartingSelectable {
        get {
            if (startingSelectedElement != null) {
                return true;
            }

            return _startingSelectedObject != null;
        }
    }
    public bool hasStartingElement => startingSelectedElement != null;

    public void SelectPreviousObject() {
        if (!Application.isPlaying) {
            return;
        }
        
        if (EventSystem.current) {
            if (previousSelectedObject != null) {
                EventSystem.current.SetSelectedGameObject(previousSelectedObject.gameObject);
            }
        } else {
            Debug.LogWarning("Event system is somehow empty!");
        }
    }

    /// <summary>
    /// The starting element's choice wins over _startingSelectedObject; a missing choice is logged
    /// but null is still returned.
    /// </summary>
    public Selectable GetStartingSelectedObject() {
        if (startingSelectedElement != null) {
            if (startingSelectedElement.GetStartingSelectedObject() == null) {
                Debug.LogError(startingSelectedElement.name + " does not have a starting selected object!");
            }
            return startingSelectedElement.GetStartingSelectedObject();
        }
        
        return _startingSelectedObject;
    }

    public static void SelectButtonStatic(Component button) {
        EventSystem.current.SetSelectedGameObject(button.gameObject);
    }

    /// <summary>
    /// Mirrors GetStartingSelectedObject, so the write lands wherever the read will look.
    /// </summary>
    public void SetStartingSelectedObject(Selectable choice) {
        if (startingSelectedElement != null) {
            startingSelectedElement.SetStartingSelectedObject(choice);
            return;
        }
        
        _startingSelectedObject = choice;
    }

    /// <summary>
    /// GetComponentInParent finds the nearest MenuWindow, counting the selected object itself; a
    /// button inside a child window nested under this one therefore makes this false.
    /// </summary>
    public bool isOnTop => EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponentInParent<MenuWindow>() == this;

    /// <summary>
    /// Changes only through SetEnabled, which UpdateInput calls each frame while this window is on
    /// top and active.
    /// </summary>
    public bool inputEnabled { get; private set; }
    
    public void SetEnabled(bool enabled) {
        inputEnabled = enabled;
    }

    /// <summary>
    /// Skips reopening an active window; Open itself has no such guard and restarts the open
    /// sequence each time it is called.
    /// </summary>
    public virtual MenuWindow OpenWindow() {
        if (!windowActive) {
            Open();
        }

        return this;
    }

    [Button]
    public void OpenWithButton() {
        Open();
    }
    

    public MenuWindow Open() {
        baseObject.SetActive(true);
        // The window manager's stack holds the open windows, this one on top
        GUIManager.instance.menuWindowStack.Remove(this);
        GUIManager.instance.menuWindowStack.Add(this);
        StartCoroutine(OpenRoutine());
        return this; // just throwing this function the return type to make things compatible with RunTextbox events...
    }

    public void PlayOpenSound() {
        RuntimeManager.PlayOneShot(openSound);
    }

    public void PlayCloseSound() {
           RuntimeManager.PlayOneShot(closeSound);
    }

    public void PutOnTop() {
        // Moves the window to the last sibling so it draws over the windows beside it.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Order matters: the current selection is recorded as the return target before the starting
    /// selectable replaces it. With forceSelectOnClose, the window instead restores its stored
    /// previous selection and selects nothing new.
    /// </summary>
    public void InitializeSelection() {
        if (doNotSelectOnOpen) {
            return;
        }
        
        if (forceSelectOnClose) {
            SelectPreviousObject();
            return;
        }

        previousSelectedObject = EventSystem.current.currentSelectedGameObject;

        UpdatePreviousSelectedObject();
        
        // A starting selectable that is inactive in the hierarchy is skipped, and the old
        // selection stays.
        if (GetStartingSelectedObject() && GetStartingSelectedObject().gameObject.activeInHierarchy) {
            EventSystem.current.SetSelectedGameObject(GetStartingSelectedObject().gameObject);    
        }
        UpdateInput();
    }

    public virtual void Update() {
        // Top status is counted first, so OnWindowOpened fires before a Cancel press in the same
        // frame can close the window.
        UpdateTopStatus();
        UpdateInput();
        UpdateClose();
    }

    /// <summary>
    /// If the selection lies outside this window, the previous window's return target is inherited,
    /// so closing a chain of windows leads back to where the chain began. Inside this window, a
    /// MenuElement other than the starting one gives up its own starting selectable; any other
    /// selected object is stored directly.
    /// </summary>
    public virtual void UpdatePreviousSelectedObject() {
        if (EventSystem.current.currentSelectedGameObject != null) {
            if (EventSystem.current.currentSelectedGameObject.GetComponentInParent<MenuWindow>() != this) {
                if (previousWindow != null) {
                    previousSelectedObject = previousWindow.previousSelectedObject;
                }
            } else {
                if (EventSystem.current.currentSelectedGameObject.GetComponentInParent<MenuWindow>() == this) {
                    var s = EventSystem.current.currentSelectedGameObject.GetComponent<MenuElement>();
                    if (s != null) {
                        if (s != startingSelectedElement) {
                            previousSelectedObject = s.GetStartingSelectedObject().gameObject;
                        }
                    } else {
                        previousSelectedObject = EventSystem.current.currentSelectedGameObject.gameObject;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// OnWindowOpened fires on the first and second frame of each stretch on top (counter 1 and 2)
    /// and stops at 3; losing the top resets the count, so the event fires again the next time.
    /// </summary>
    public void UpdateTopStatus() {
        if (isOnTop) {
            framesSpentOnTop += 1;

            if (framesSpentOnTop < 3) {
                OnWindowOpened?.Invoke();
            }
        } else {
            framesSpentOnTop = 0;
        }
    }

    /// <summary>
    /// Only the window that is on top and active reacts to Cancel and refreshes inputEnabled.
    /// </summary>
    public virtual void UpdateInput() {
        if (!isOnTop) {
            return;
        }

        if (!windowActive) {
            return;
        }
        
        if (closePressed) {
            Close(true);
        }

        SetEnabled(!F.menuInputBlocked);
    }

    /// <summary>
    /// menuCloseTime is set when this window last started closing (0 before that), so the check
    /// runs only once 1.3 seconds have passed since then. It closes the previous window only if
    /// that window is active, not persistent, and is itself blocking its own previous window.
    /// </summary>
    public virtual void UpdateClose() {
        if (Time.time - menuCloseTime > 1.3f && (blockPreviousWindowClosing)) {
            if (previousWindow != null && previousWindow.windowActive && !previousWindow.isPersistentWindow) {
                if (previousWindow.closingBlockedByOtherWindow) {
                    previousWindow.Close();
                }
            }
        }
    }

    /// <summary>
    /// True when this window is active, blocks its previous window's closing, and that previous
    /// window is active and not persistent.
    /// </summary>
    public bool closingBlockedByOtherWindow {
        get {
            return windowActive && previousWindow != null && previousWindow.windowActive && !previousWindow.isPersistentWindow && (blockPreviousWindowClosing);
        }
    }

    public virtual bool closePressed {
        get {
            // Rewired player 0's Cancel button counts only on the frame it goes down;
            // preventManualClosing turns it off.
            var finalValue = isOnTop && ((ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && !preventManualClosing));
            return finalValue;
        }
    }
    
    /// <summary>
    /// The selection is set up only after CustomOpenRoutine finishes, including any frames it
    /// waits.
    /// </summary>
    public IEnumerator OpenRoutine() {
        PlayOpenSound();

        PutOnTop();
        
        yield return StartCoroutine(CustomOpenRoutine());
        
        InitializeSelection();
    }

    public virtual IEnumerator CustomOpenRoutine() {
        // windowActive is set before the first yield, so a second OpenWindow call during the open
        // sequence is ignored.
        windowActive = true;

        if (canvasGroup == null && canvas != null) {
            canvasGroup = canvas.GetComponent<CanvasGroup>();
        }
        
        if (canvasFadeIn && canvasGroup != null) {
            // Starts at zero alpha when a fade-in is wanted.
            canvasGroup.alpha = 0;
        }

        if (canvas == null) {
            // Without a canvas nothing is enabled, but OpenRoutine still goes on to set up the
            // selection.
            yield break;
        }

        canvas.enabled = true;
        
        // Holds the open sequence, and the selection step after it, for as long as both conditions
        // hold, checking once per frame.
        while(F.LearnedPauseAfterUse && F.pauseMenu.windowActive) {
            yield return null;
        }
    }

    public void Close() {
        Close(false);
        
        
    }

    /// <summary>
    /// OnWindowCancelled fires even if the window is already inactive, in which case the Close call
    /// returns without doing anything.
    /// </summary>
    public void CloseAndCancel() {
        OnWindowCancelled?.Invoke();
        Close(true);
    }
    
    /// <summary>
    /// StartCoroutine runs CloseRoutine, and the nested CustomCloseRoutine, up to its first yield
    /// at once, so windowActive is already false when this call returns and a repeat Close in the
    /// same frame is ignored.
    /// </summary>
    public void Close(bool viaCancelInput) {
        if (!windowActive) {
            return;
        }

        if (playCloseSound) {
            PlayCloseSound();
        }

        StartCoroutine(CloseRoutine());
    }

    /// <summary>
    /// Skips the close sound, fade and FinishClosing, so baseObject stays active; the canvas is
    /// hidden and the previous window is reopened.
    /// </summary>
    public void ForceClose() {
        windowActive = false;
        SetInactive();
        if (!forceSelectOnClose) {
            SelectPreviousObject();
        }
        F.ConsiderPlaceableStates();
        if (previousWindow != null) {
            TryOpenPrevious();
        }
    }
    
    public void TryOpenPrevious() {
        if (previousWindow != null) {
            // Clearing windowActive first lets OpenWindow's guard pass, so the previous window
            // really reopens and goes back to the end of the stack.
            previousWindow.windowActive = false;
            previousWindow.OpenWindow();
        }
    }

    public IEnumerator CloseRoutine() {
        // The timestamp UpdateClose measures its 1.3-second delay from.
        menuCloseTime = Time.time;

        yield return StartCoroutine(CustomCloseRoutine());

        FinishClosing();
    }

    public virtual IEnumerator CustomCloseRoutine() {
        windowActive = false;
        
        if (canvasFadeOut) {
            // FinishClosing waits until this fade coroutine completes.
            yield return StartCoroutine(FadeTweens.FromTo(canvasGroup, true, 0.2f));
        }
    }

    /// <summary>
    /// Subclasses can point this at another object, so that Open and FinishClosing activate and
    /// deactivate that object instead.
    /// </summary>
    public virtual GameObject baseObject {
        get { return gameObject; }
    }

    public virtual void FinishClosing() {
        baseObject.SetActive(false);
        
        // With forceSelectOnClose the saved selection was already restored when the window opened,
        // so it is not restored again here.
        if (!forceSelectOnClose && rememberPreviousSelection) {
            SelectPreviousObject();
        }
        
        F.ConsiderPlaceableStates();
    }
    
    public void RunDialogue(string index) {
        // The coroutine runs on GUIManager because FinishClosing deactivates this window, and
        // deactivating a GameObject stops the coroutines running on it.
        GUIManager.instance.StartCoroutine(RunDialogueRoutine(index));
    }
    
    public IEnumerator RunDialogueRoutine(string index) {
        Close(false);
        // windowActive turns false as soon as the close starts, so this loop does not wait for a
        // fade-out to finish.
        while (windowActive) {
            yield return null;
        }
        
        var s = DialogueManager.instance;
        s.RunDialogueIndex(index);
        while (s.dialogueIsRunning) {
            yield return null;
        }
        // Reopens through OpenWindow once the dialogue ends, so the window goes back on top of the
        // stack.
        OpenWindow();
    }
}
