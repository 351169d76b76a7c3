/*
 * Lists the save slots and lets the player load, start or delete one. On opening, it loads one
 * file per slot button into loadedFiles, and TryInitSaveButton hands each file to its button.
 * Every frame, Update animates the delete/back button for the current input device, runs a
 * two-phase swap animation when deletion mode toggles, and routes confirm and delete input. The
 * timer t is used by both animations, and SetDeletionMode resets it. Closing the menu destroys
 * each button's file object and clears the selection.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.IO;

public class SaveMenu : MenuWindow
{
    /// <summary>
    /// -1 means no slot is chosen. It is reset to -1 on close and otherwise changes only through
    /// SetSelectedSlot.
    /// </summary>
    [ReadOnly]
    public int selectedSlot = -1;
    /// <summary>
    /// The index in this array is the slot number, and its length sets how many slots OpenWindow
    /// loads.
    /// </summary>
    public SaveFileButtonFlag[] saveButtons;
    /// <summary>
    /// Indexed by slot and rebuilt with saveButtons.Length entries on open. Null entries and
    /// entries flagged isNew count as free slots in usedSlots and lastUsedFile.
    /// </summary>
    public List<CrabFile> loadedFiles = new List<CrabFile>();
    public StartScreen mainMenu;
    [ReadOnly]
    public CrabFile newGame;

    /// <summary>
    /// When true, closing first waits until ScreenFader stops fading, and only then tears down the
    /// slot files.
    /// </summary>
    public bool containsBrokenSave = false;

    public LocalizedText title;

    public Image deleteButtonImage;
    public Sprite trashcan;
    public Sprite x;

    public bool deletionMode;
    public bool isDeleting;
    public SaveFileButtonFlag deletingNow;
    /// <summary>
    /// A loaded file whose currShellName equals this gets hasOptionalShell set on its button.
    /// </summary>
    public string optionalShellName;
    public RectTransform panel;
    public static SaveMenu current;
    /// <summary>
    /// Gates all of Update's animation and close handling. It becomes true only after the base open
    /// routine has finished and false again on close.
    /// </summary>
    public bool openAnimationDone;
    /// <summary>
    /// t is the timer (unscaled seconds, worked up to 0.4) for both the delete-button tween and the
    /// swap animation. u is the button's x scale captured when t is 0. f is the title fade-in
    /// value.
    /// </summary>
    public float t, u, f;
    /// <summary>
    /// 0 is idle, 1 is the shrink phase and 2 is the grow phase. SwapDeletionMode sets 1, phase 1
    /// hands over to 2, and 2 returns to 0.
    /// </summary>
    public int swapSelection;

    public string cacheFolder { get { return SaveDataMgr.saveFolder; } }

    public Rewired.Player input { get { return Rewired.ReInput.players.GetPlayer(0); } }

    public int usedSlots { get { return loadedFiles.Count(f => f != null && !f.isNew); } }

    public int lastUsedFile
    {
        get
        {
            // The highest lastSlotSavedIn among used files; free slots count as 0. For example,
            // used files reporting 1 and 3 give 3, and a menu with no used files gives 0.
            return loadedFiles.Max(f => f != null && !f.isNew ? f.locationData.analytics.lastSlotSavedIn : 0);
        }
    }

    /// <summary>
    /// Returns -1 when nothing is saved, so callers can tell "no slot" apart from slot 0, which
    /// lastUsedFile also returns in that case.
    /// </summary>
    public int lastValidSlot { get { return usedSlots > 0 ? lastUsedFile : -1; } }

    /// <summary>
    /// Collects each button's save time; buttons without a file leave 0. Every non-positive value
    /// is then dropped, so the result can be shorter than saveButtons and loses slot alignment:
    /// times [500, 0, 720] give [500, 720].
    /// </summary>
    public long[] GetLongDateArray()
    {
        var array = new long[saveButtons.Length];

        for (int i = 0; i < saveButtons.Length; i++)
        {
            var file = saveButtons[i].saveFile;
            if (file != null)
                array[i] = file.locationData.analytics.timeOfSaveLong;
        }

        array = array.Where(f => f > 0).ToArray();
        return array;
    }

    public override IEnumerator CustomCloseRoutine()
    {
        if (containsBrokenSave)
        {
            while (ScreenFader.isFading)
                yield return null;
        }
        openAnimationDone = false;

        selectedSlot = -1;
        // Each button's reference is cleared before its file object is destroyed, so no button
        // keeps pointing at a destroyed object.
        foreach (var button in saveButtons)
        {
            var scriptable = button.saveFile;
            button.saveFile = null;
            Destroy(scriptable);
        }

        yield break;
    }

    public override void Awake()
    {
        base.Awake();

    }

    public override IEnumerator CustomOpenRoutine()
    {
        // Waits for the base opening animation to complete before flagging it, so Update ignores
        // close and animation input while the window is still opening.
        yield return StartCoroutine(base.CustomOpenRoutine());
        openAnimationDone = true;
    }


    [Button]
    public void InitAllSlots()
    {
        // Walks loadedFiles, not saveButtons, so it relies on OpenWindow having built one file
        // entry per button.
        for (int i = 0; i < loadedFiles.Count; i++)
        {
            TryInitSaveButton(loadedFiles[i], i);
        }
    }


    [Button]
    public void DebugPatch1()
    {
    }


    [Button]
    public void DebugPatch2()
    {
    }

    [Button]
    public void DebugPatch3()
    {
        var path = SaveData.GetPathToSaveFile("cook.bug");
        File.WriteAllText(path, SaveDataMgr.ToJson(CrabFile.current));
        Debug.LogError("QUIT");
    }

    [Button]
    public void TestLoad()
    {
        mainMenu.prompt.SetActive(true);

        LoadSaveSlot(lastUsedFile);
    }

    // Plays the slot's file, or a new game in a free slot
    public void LoadSaveSlot(int choice)
    {
        // The slot is recorded on GameManager before the game starts, whether the slot holds a
        // file or is free.
        GameManager.instance.saveSlot = choice;
        if (SaveDataMgr.SlotExists(choice)) mainMenu.PlayGameWithFile(SaveDataMgr.Load(choice), false);
        else mainMenu.VeryFirstNewGame();
    }

    public void TryInitSaveButton(CrabFile load, int slot)
    {
        // The file is stored first so that the Any check below already counts this slot.
        loadedFiles[slot] = load;

        string levelString = "";
        levelString = load == null ? "" : load.currWorld;
        // A null file shows an empty world and 0 gems. Umami is truncated to int, so 12.9 shows as
        // 12.
        int gemsCollected = load == null ? 0 : (int)load.locationData.umami;

        string newFileString = "Forge a new shell!";

        if (loadedFiles.Any(f => f != null && !f.isNew))
        {
            var lastLockedFile = loadedFiles.LastOrDefault(f => f != null && f.isNew);
            if (lastLockedFile != null)
                newFileString = $"Forge a new shell!";
        }

        // A missing file and a file still flagged isNew are both shown as a new-game slot.
        bool newGameBool = load == null || load.isNew;
        saveButtons[slot].menu = this;
        saveButtons[slot].Init(load, slot, levelString, newFileString, newGameBool, gemsCollected);

        if (load != null && optionalShellName == load.currShellName)
            saveButtons[slot].hasOptionalShell = true;

    }

    public void SetFileAsActive(CrabFile selected)
    {
        // Load is called on the object CrabFile.Replicate returns for the selection, not on the
        // selection itself.
        CrabFile.Replicate(selected).Load();
    }

    public override void Update()
    {
        if (openAnimationDone)
        {
            // In deletion mode, pressing close only leaves deletion mode; the return skips the
            // rest of this frame's handling.
            if (closePressed)
            {
                if (deletionMode)
                {
                    SetDeletionMode(false);
                    return;
                }
                else
                    Close(true);
            }




            // Outside deletion mode: with keyboard and mouse, the delete image shrinks away. It
            // first lerps for 0.4 s from the captured scale u, then eases toward zero. With a
            // controller, once it is nearly gone, it grows back toward full size. The label key
            // stays Settings/Delete.
            if (!deletionMode)
            {
                if (InputManager.keyboardAndMouse && deleteButtonImage.rectTransform.localScale.magnitude > 0)
                {
                    deleteButtonImage.sprite = trashcan;
                    var width = LocalizedText.GetTextWidth($"Settings/Delete");
                    FindObjectOfType<ButtonFlag>().localizedText.key = "Settings/Delete";
                    FindObjectOfType<ButtonFlag>().localizedText.UpdateMessage();
                    if (t < 0.4f)
                    {
                        // u is captured only on the tween's first frame. With u = 1 and t = 0.2,
                        // the factor 0.6 gives a scale of (0.4, 0.4, 0.4).
                        if (t == 0)
                        {
                            u = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(u, 1, 1), Vector3.zero, t * 3);
                        t += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        // After the timed part, each frame removes 18 × delta of the remaining
                        // scale; at 60 fps that is about 30 % per frame.
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, Vector3.zero, 18f * Time.unscaledDeltaTime);
                    }
                }
                else if (InputManager.keyboardAndMouse == false && deleteButtonImage.rectTransform.localScale.magnitude <= 0.1f)
                {
                    t = 0;
                    deleteButtonImage.sprite = trashcan;
                    FindObjectOfType<ButtonFlag>().localizedText.key = "Settings/Delete";
                    FindObjectOfType<ButtonFlag>().localizedText.width = LocalizedText.GetTextWidth($"Settings/Delete");
                    FindObjectOfType<ButtonFlag>().localizedText.UpdateMessage();

                    deleteButtonImage.rectTransform.localScale =
                    Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);
                }
                else if (deleteButtonImage.rectTransform.localScale.x < 0)
                {
                    float elapsed = 0;
                    float startScaleX = 0;

                    if (elapsed < 0.4f)
                    {
                        if (elapsed == 0)
                        {
                            startScaleX = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(startScaleX, 1, 1), new Vector3(1, 1, 1), elapsed * 3);
                        elapsed += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);
                    }
                }
                else
                {
                    // In every other case, the image keeps easing back to full size.
                    deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);

                }

            }
            else
            {
                // Deletion mode uses the same motion but labels the button Back. Keyboard and
                // mouse show the x sprite; a controller shows the trashcan.
                if (InputManager.keyboardAndMouse && deleteButtonImage.rectTransform.localScale.magnitude > 0)
                {
                    deleteButtonImage.sprite = x;
                    FindObjectOfType<ButtonFlag>().localizedText.key = "Back";
                    FindObjectOfType<ButtonFlag>().localizedText.width = LocalizedText.GetTextWidth($"Back");
                    FindObjectOfType<ButtonFlag>().localizedText.UpdateMessage();

                    if (t < 0.4f)
                    {
                        if (t == 0)
                        {
                            u = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(u, 1, 1), Vector3.zero, t * 3);
                        t += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, Vector3.zero, 18f * Time.unscaledDeltaTime);
                    }
                }
                else if (InputManager.keyboardAndMouse == false && deleteButtonImage.rectTransform.localScale.magnitude <= 0.1f)
                {
                    t = 0;
                    deleteButtonImage.sprite = trashcan;
                    FindObjectOfType<ButtonFlag>().localizedText.key = "Back";
                    FindObjectOfType<ButtonFlag>().localizedText.width = LocalizedText.GetTextWidth($"Back");
                    FindObjectOfType<ButtonFlag>().localizedText.UpdateMessage();

                    deleteButtonImage.rectTransform.localScale =
                    Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);
                }
                else if (deleteButtonImage.rectTransform.localScale.x < 0)
                {
                    float elapsed = 0;
                    float startScaleX = 0;

                    if (elapsed < 0.4f)
                    {
                        if (elapsed == 0)
                        {
                            startScaleX = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(startScaleX, 1, 1), new Vector3(1, 1, 1), elapsed * 3);
                        elapsed += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);
                    }
                }
                else
                {
                    deleteButtonImage.rectTransform.localScale = Vector3.Lerp(deleteButtonImage.rectTransform.localScale, new Vector3(1, 1, 1), 18f * Time.unscaledDeltaTime);

                }
            }

            // Swap phase 1 remembers the selected object, fades the title out and rescales the
            // slots. t grows at 1.5 × unscaled time, so the lerp factor t * 3 reaches 1 at t ≈
            // 0.33 and the phase ends at 0.4.
            if (swapSelection == 1)
            {
                if (EventSystem.current.currentSelectedGameObject)
                    previousSelectedObject = EventSystem.current.currentSelectedGameObject;

                if (t < 0.4f)
                {
                    title.FadeOut(t);

                    var mag = Mathf.Abs(title.transform.localScale.x);
                    foreach (var slot in saveButtons)
                    {
                        // Slots whose delete button's active state equals deletionMode shrink to
                        // zero; the rest scale from the title's width to full size.
                        if (slot.deleteButton.gameObject.activeInHierarchy == deletionMode)
                        {

                            slot.transform.localScale = Vector3.Lerp(new Vector3(mag, 1, 1), Vector3.zero, t * 3);
                        }
                        else
                        {
                            slot.transform.localScale = Vector3.Lerp(new Vector3(mag, 1, 1), new Vector3(1, 1, 1), t * 3);
                        }
                    }
                    t += Time.unscaledDeltaTime * 1.5f;
                }
                else if (t >= 0.4f)
                {
                    t = 0;
                    swapSelection = 2;
                }
            }
            else if (swapSelection == 2)
            {
                // Phase 2 fades the title in with f running from 0 toward 17, or 17.8 outside
                // deletion mode. At t = 0.2 the factor 0.6 gives f = 10.2 (10.68); past t ≈ 0.33
                // it holds at the end value.
                if (t < 0.4f)
                {
                    if (deletionMode)
                    {
                        f = Vector2.Lerp(new Vector2(1, 0), new Vector2(1, 17), t * 3).x;
                        title.FadeIn(f);
                    }
                    else
                    {
                        f = Vector2.Lerp(new Vector2(1, 0), new Vector2(1, 17.8f), t * 3).x;
                        title.FadeIn(f);
                    }

                    foreach (var slot in saveButtons)
                    {
                        if (slot.deleteButton.gameObject.activeInHierarchy == deletionMode)
                        {

                            slot.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1, 1, 1), t * 3);
                        }
                        else
                        {
                            slot.transform.localScale = Vector3.Lerp(new Vector3(0, 1, 1), new Vector3(1, 1, 1), t * 3);
                        }
                    }

                    t += Time.unscaledDeltaTime * 1.5f;
                }
                else if (t >= 0.4f)
                {
                    t = 0;
                    swapSelection = 0;
                }
            }
        }

        // A close press needs nothing more here, and MenuConfirm in deletion mode is not handled
        // here.
        if (closePressed)
        {

        }
        else if (deletionMode && input.GetButtonDown("MenuConfirm"))
        {
        }
        else
        {
            var interactPressed = input.GetButtonDown("MenuConfirm") || input.GetButtonDown("Accept");
            // With a controller, confirm or Accept toggles deletion mode with the swap animation.
            // With keyboard and mouse, confirm leaves it and button 11 enters it; neither keyboard
            // path sets swapSelection, so no swap animation plays.
            if (InputManager.keyboardAndMouse == false && interactPressed)
            {
                SwapDeletionMode();
            }
            else if (InputManager.keyboardAndMouse)
            {
                if (interactPressed)
                {
                    SetDeletionMode(false);
                }
                else if (input.GetButtonDown(11))
                {
                    SetDeletionMode(true);
                }
            }

        }

        // With no used slots, deletion mode is forced off every frame, which also resets t and
        // swapSelection on each of those frames.
        if (usedSlots <= 0)
        {
            SetDeletionMode(false);
        }
    }

    /// <summary>
    /// Resets the timer and cancels any swap animation, then copies the mode to every button.
    /// </summary>
    public void SetDeletionMode(bool mode)
    {
        t = 0;
        swapSelection = 0;
        deletionMode = mode;
        foreach (var button in saveButtons)
            button.deletionMode = mode;
    }

    public void SwapDeletionMode()
    {
        SetDeletionMode(!deletionMode);
        // Set after SetDeletionMode, because that call zeroes swapSelection; the other order would
        // never start the animation.
        swapSelection = 1;
    }

    public override MenuWindow OpenWindow()
    {
        t = 0;
        swapSelection = 0;
        current = this;
        var rt = GetComponent<RectTransform>();
        var pos = rt.localPosition.x;
        // Shifts the window to a quarter of its current x position and collapses the panel to zero
        // height before the base open runs.
        rt.localPosition = rt.localPosition.Change(x: pos * 0.25f);
        panel.localScale = new Vector3(1, 0, 1);
        // One load per button index, so loadedFiles and saveButtons always have equal length after
        // opening.
        loadedFiles = Enumerable.Range(0, saveButtons.Length).Select(i => SaveDataMgr.Load(i)).ToList();
        InitAllSlots();
        // lastUsedFile comes from save analytics and is used directly as a button index here.
        saveButtons[lastUsedFile].OnDeselect();
        return base.OpenWindow();
    }

    public void SetSelectedSlot(int choice)
    {
        selectedSlot = choice;
    }

    public void DeleteSelectedSlot(int choice)
    {
        // Only shows the button's prompt; the actual removal goes through DeleteFile.
        saveButtons[choice].DeletePrompt();
    }

    // Removes the slot's file; the slot shows as free
    public void DeleteFile(CrabFile file, SaveFileButtonFlag button)
    {
        // The slot comes from the button, not from file. Re-initialising with null makes the slot
        // show as a new game and clears the deletion tracking.
        SaveDataMgr.Delete(button.saveSlot);
        isDeleting = false;
        deletingNow = null;
        button.isPointerPressed = false;
        TryInitSaveButton(null, button.saveSlot);
    }

    public void Load()
    {
        // Does nothing when no slot holds a used file; otherwise it loads the most recently saved
        // slot.
        if (lastValidSlot != -1)
        {
            LoadSaveSlot(lastValidSlot);
        }
    }
}
