/*
 * Runs the tabbed pause menu: opening it, closing it with the Menu button, a timed tutorial
 * prompt, and debug tools in debug builds. lastToggleFrame is stamped on open and on close, so a
 * single press can't both open and close the menu. GameDataStorage.tutorialPromptOpen blocks
 * closing while the tutorial prompt is up. UpdateClose counts sessionTimer down; when it runs out
 * and a tutorial can be shown, the menu opens on the tutorial panel instead of closing.
 * FinishClosing hands control back to the player and resets the tab to startingTabIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Rewired;
using FMODUnity;
using TMPro;
using Rewired.UI.ControlMapper;
using DG.Tweening;
using UnityEngine.EventSystems;
using NaughtyAttributes;

public class PauseMenuManager : MenuWindowTabbed {

    [BoxGroup("Pause Menu")]
    public Color[] menuColors;
    [BoxGroup("Pause Menu")]
    public Image panelImage;

    [BoxGroup("Pause Menu")]
    public Transform starDot;
    [BoxGroup("Pause Menu")]
    public DebugPanel debugPanel;

    [BoxGroup("Pause Menu")]
    public TestGymPanel testGymPanel;
    public SaveFileButtonFlag saveFileThumbnail;

    [BoxGroup("Pause Menu")]
    public OptionsMenu options;

    [BoxGroup("Pause Menu")]
    public TutorialPanel tutorialPanel;

    [BoxGroup("Pause Menu")]
    public Button guidesButton;


    public float sessionTimer;
    // The time the timer counts down again once it has run out and the tutorial prompt has shown
    public float sessionLength = 300f;
    public ControlMapper controlMapper;
    public ScreenFader screenFader;
    // The frame the menu last opened or closed: the menu button toggles it once per press.
    public int lastToggleFrame = -1;

    // The menu button went down this frame (read by GUIManager.UpdatePause).
    public static bool pausePressed;

    [NaughtyAttributes.Button]
    public void AddDebugPanel() {
        // Loads the "Debug" prefab from Resources as a child, adds it as a tab and makes that tab
        // current.
        debugPanel = Instantiate(Resources.Load("Debug") as GameObject, transform).GetComponent<DebugPanel>();
        tabs.Add(debugPanel);
        // The loop finds the first tab equal to the new panel, which is the one just appended
        // unless it was already listed.
        for (int i = 0; i < tabs.Count; i++) {
            MenuWindow window = tabs[i];
            if (window == debugPanel) {
                currentTabIndex = i;
                break;
            }
        }
    }

    [NaughtyAttributes.Button]
    public void RemoveDebugPanel() {
        tabs.Remove(debugPanel);
        DestroyImmediate(debugPanel.gameObject);
    }

    [NaughtyAttributes.Button]
    public void AddGymPanel() {
        // Same steps as AddDebugPanel, using the "Test Gym" prefab.
        testGymPanel = Instantiate(Resources.Load("Test Gym") as GameObject, transform).GetComponent<TestGymPanel>();
        tabs.Add(testGymPanel);
        for (int i = 0; i < tabs.Count; i++) {
            MenuWindow window = tabs[i];
            if (window == testGymPanel) {
                currentTabIndex = i;
                break;
            }
        }
    }

    [NaughtyAttributes.Button]
    public void RemoveGymPanel() {
        tabs.Remove(testGymPanel);
        DestroyImmediate(testGymPanel.gameObject);
    }

    public override void Init() {
        base.Init();
    }

    public override void Update() {
        base.Update();
        if (Debug.isDebugBuild) {
            // Debug-build keys: F10 toggles the target frame rate between 144 and 60, F11 toggles
            // the time scale between 5 and 1, and F12 between 0.25 and 1. Any other scale goes to
            // 5 or 0.25.
            if (Input.GetKeyDown(KeyCode.F10))
                Application.targetFrameRate = Application.targetFrameRate == 144 ? 60 : 144;
            if (Input.GetKeyDown(KeyCode.F11))
                Time.timeScale = Time.timeScale == 5f ? 1f : 5f;
            if (Input.GetKeyDown(KeyCode.F12))
                Time.timeScale = Time.timeScale == 0.25f ? 1f : 0.25f;

            // Reads as ((a player exists or play test mode is on) and the debug key is held) or
            // debugMode is above 0. While this holds, X shows the debug and gym panels, and the
            // canvas group accepts input.
            if ((Player.instance != null || GameDataStorage.playTestMode == true) && Input.GetKey(DataLookup.lsd.debugKey) || GameDataStorage.debugMode > 0) {
                if (Input.GetKeyDown(KeyCode.X)) {
                    debugPanel.gameObject.SetActive(true);
                    testGymPanel.gameObject.SetActive(true);
                    Debug.Log("Activating Debug Panel!");
                }
                if (Mode1Gameplay.managerInstance && Mode1Gameplay.managerInstance.playTestObject)
                {
                    Mode1Gameplay.managerInstance.playTestObject.SetActive(true);
                }
                GetComponent<CanvasGroup>().blocksRaycasts = true;
                GetComponent<CanvasGroup>().interactable = true;
            }
            else {
                // Otherwise both panels and the play test object are hidden every frame.
                debugPanel.gameObject.SetActive(false);
                testGymPanel.gameObject.SetActive(false);
                if (Mode1Gameplay.managerInstance && Mode1Gameplay.managerInstance.playTestObject)
                {
                    Mode1Gameplay.managerInstance.playTestObject.SetActive(false);
                }

            }
        }

    }

    public override void UpdateClose() {
        // An open control mapper is closed instead of the menu.
        if (controlMapper && controlMapper.isOpen) {
            controlMapper.Close(true);
        }
        else {
            // The timer drops by the fixed time step on each call and stops at 0. Example: 300
            // with a 0.02 step reaches 0 after 15000 calls.
            sessionTimer = Mathf.Max(0, sessionTimer - Time.fixedDeltaTime);
            // When the timer runs out and a tutorial can show, the menu opens on the tutorial
            // panel and returns before base.UpdateClose, so it doesn't close.
            if (sessionTimer <= 0 && tutorialPanel.ValidTutorialExists()) {
                EventSystem.current.SetSelectedGameObject(tutorialPanel.gameObject);
                debugPanel.gameObject.SetActive(false);
                testGymPanel.gameObject.SetActive(false);
                if (Mode1Gameplay.managerInstance && Mode1Gameplay.managerInstance.playTestObject)
                {
                    Mode1Gameplay.managerInstance.playTestObject.SetActive(false);
                }
                OpenWindow();
                // While this flag is set, closePressed ignores the Menu button and
                // CustomCloseRoutine ends early; TutorialPanel.FinishClosing clears it.
                GameDataStorage.tutorialPromptOpen = true;
                sessionTimer = sessionLength;
                // The panel opens first: it makes the buttons SetTutorial reads
                tutorialPanel.OpenWindow();
                tutorialPanel.SetTutorial(tutorialPanel.GetNextValidData(true));
                return;
            }
            base.UpdateClose();
        }
    }

    public override MenuWindow OpenWindow() {
        lastToggleFrame = Time.frameCount;
        // The thumbnail is filled from the active save slot and its file each time the menu opens.
        saveFileThumbnail.Initialize(GameManager.instance.saveSlot, GameManager.instance.activeCrabfile);
        return base.OpenWindow();
    }

    public void SetDebug(bool active) {
        Debug.Log("Debug mode: " + Debug.isDebugBuild);
        testGymPanel.gameObject.SetActive(Debug.isDebugBuild && active);
    }

    public override void FinishClosing() {
        // Resets the scene data to "Swole Row" and its course scene, leaves play test mode and
        // deactivates every debug event button.
        DataLookup.lsd.name = "Swole Row";
        DataLookup.lsd.courseLink = DataLookup.LookUpCourseSceneName();
        GameDataStorage.playTestMode = false;
        foreach (DebugEventButton dev in debugPanel.GetEventButtons())
        {
            dev.DeactivateEvent();
        }

        this.gameObject.SetActive(false);
        if (Mode1Gameplay.gas)
            Mode1Gameplay.gas.gasMovementType = GasMovementType.CLOSEFROMBEHIND;
        base.FinishClosing();
        // Input is unlocked only when a player exists. The tab index returns to startingTabIndex,
        // so the next open starts there.
        if (Player.instance != null)
            Player.instance.SetInputLock(false);
        currentTabIndex = startingTabIndex;
        UpdateTabControls();
        Player.isControllable = true;
    }

    public override bool closePressed {
        get {
            // A window opened over the menu and its tabs (the stowaways', the techniques') takes the key first
            MenuWindow top = GUIManager.instance.windowOnTop;
            // All four conditions must hold: Menu pressed, not the frame the menu last toggled, no
            // tutorial prompt open, and this menu or one of its tabs on top.
            return ReInput.players.GetPlayer(0).GetButtonDown("Menu") && lastToggleFrame != Time.frameCount && !GameDataStorage.tutorialPromptOpen && (top == this || tabs.Contains(top));
        }
    }


    #region swingTutorial
    public override IEnumerator CustomCloseRoutine() {
        // Stamped as the toggle frame. With the tutorial prompt open, the routine ends at once and
        // the base close never runs.
        lastToggleFrame = Time.frameCount;
        if (GameDataStorage.tutorialPromptOpen == true) {
            yield break;
        }
        yield return base.CustomCloseRoutine();
    }
    #endregion
}
