using System.Linq;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Cinematics;
using UnityEngine.Video;
using SaveFile;
using UnityEngine.UI;
using System;
using RenmeVia;

public class SaveMenu : MenuWindow
{
    [ReadOnly]
    public int selectedSlot = -1;
    public SaveFileButtonFlag[] saveButtons;
    public List<CrabFile> loadedFiles;
    public StartScreen mainMenu;
    [ReadOnly]
    public CrabFile newGame;

    public bool containsBrokenSave = false;

    public LocalizedText title;

    public Image deleteButtonImage;
    public Sprite trashcan;
    public Sprite x;

    public bool deletionMode;

    public int usedSlots => FileManagement.data.Count(f => f != null && !f.IsNew);

    public int lastUsedFile => FileManagement.data.Max(f => f != null && !f.IsNew ? f.fileNumber : 0);

    public long[] GetLongDateArray()
    {
        var array = new long[saveButtons.Length];

        for (int i = 0; i < saveButtons.Length; i++)
        {
            var file = saveButtons[i].chosenFile;
            if (file != null)
                array[i] = file.dateOfLastSave;
        }

        array = array.Where(f => f > 0).ToArray();
        return array;
    }

    public override IEnumerator CustomCloseRoutine()
    {
        if (containsBrokenSave)
        {
            while (fader.pos != 0)
                yield return null;
        }

        selectedSlot = -1;
        foreach (var button in saveButtons)
        {
            var scriptable = button.ui;
            button.ui = null;
            Destroy(scriptable);
        }

        yield break;
    }

    public override void Awake()
    {
        base.Awake();

    }


    [Button]
    public void InitAllSlots()
    {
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
        var path = EndCapsule.StoredDataPath(null, "cook.bug");
        EndCapsule.LocalSave(EndCapsule.NotarizationInformation.Initialize(), path);
        Debug.LogError("QUIT");
    }

    [Button]
    public void TestLoad()
    {
        mainMenu.prompt.SetActive(true);

        StartCoroutine(FileManagement.LoadGameCoroutine());
    }

    public void LoadSaveSlot(int choice)
    {
        StartCoroutine(FileManagement.LoadGameCoroutine());
    }

    public void TryInitSaveButton(CrabFile load, int slot)
    {
        loadedFiles[slot] = load;

        string levelString = "";
        levelString = "Local Records: " + load.LocalBest.ToString();
        int gemsCollected = load.GetStat(CrabFile.Stats.gemsCollected) as int? ?? 0;

        string newFileString = "Forge a new shell!";

        if (FileManagement.data.Any(f => f != null && !f.IsNew))
        {
            var lastLockedFile = FileManagement.data.LastOrDefault(f => f != null && f.IsNew);
            if (lastLockedFile != null)
                newFileString = $"Forge a new shell!";
        }

        bool newGameBool = load.IsNew;
        saveButtons[slot].Init(load, slot, levelString, newFileString, newGameBool, gemsCollected);

        if (EndCapsule.OptionalBeddingShellName == load.shellName)
            saveButtons[slot].hasOptionalShell = true;

    }

    public void SetFileAsActive(CrabFile selected)
    {
        StartCoroutine(FileManagement.LoadGameCoroutine(() =>
        {
        }));
    }

    public override void Update()
    {
        if (openAnimationDone)
        {
            if (closePressed)
            {
                if (deletionMode)
                {
                    SetDeletionMode(false);
                    return;
                }
                else
                    WindowManager.StaticManager.saveWindow.CleanCloseWindow();
            }




            if (!deletionMode)
            {
                if (EndCapsule.ControllerDisconnected.KeyboardAndMouse && deleteButtonImage.rectTransform.localScale.magnitude > 0)
                {
                    deleteButtonImage.sprite = trashcan;
                    var width = LocalizedText.GetTextWidth($"Settings/Delete");
                    FindObjectOfType<ButtonFlag>().localizedText.key = "Settings/Delete";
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
                else if (EndCapsule.ControllerDisconnected.KeyboardAndMouse == false && deleteButtonImage.rectTransform.localScale.magnitude <= 0.1f)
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
                    float tttt = 0;
                    float uuuu = 0;

                    if (tttt < 0.4f)
                    {
                        if (tttt == 0)
                        {
                            uuuu = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(uuuu, 1, 1), new Vector3(1, 1, 1), tttt * 3);
                        tttt += Time.unscaledDeltaTime;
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
            else
            {
                if (EndCapsule.ControllerDisconnected.KeyboardAndMouse && deleteButtonImage.rectTransform.localScale.magnitude > 0)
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
                else if (EndCapsule.ControllerDisconnected.KeyboardAndMouse == false && deleteButtonImage.rectTransform.localScale.magnitude <= 0.1f)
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
                    float tttt = 0;
                    float uuuu = 0;

                    if (tttt < 0.4f)
                    {
                        if (tttt == 0)
                        {
                            uuuu = deleteButtonImage.rectTransform.localScale.x;
                        }
                        deleteButtonImage.rectTransform.localScale = Vector3.Lerp(new Vector3(uuuu, 1, 1), new Vector3(1, 1, 1), tttt * 3);
                        tttt += Time.unscaledDeltaTime;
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

            if (swapSelection == 1)
            {
                if (actualCurrentSelectable)
                    prevSelectedElement = actualCurrentSelectable;

                if (t < 0.4f)
                {
                    title.FadeOut(t);

                    var mag = Mathf.Abs(title.transform.localScale.x);
                    foreach (var slot in saveButtons)
                    {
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

        if (closePressed)
        {

        }
        else if (deletionMode && InputManager.main20.GetButtonDown(InputManager.Rewired.DefaultCrabbitActions.MenuConfirm))
        {
        }
        else
        {
            var interactPressed = InputManager.main20.GetButtonDown(InputManager.Rewired.DefaultCrabbitActions.MenuConfirm) || InputManager.main20.GetButtonDown(InputManager.Rewired.DefaultCrabbitActions.Accept);
            if (EndCapsule.ControllerDisconnected.KeyboardAndMouse == false && interactPressed)
            {
                SwapDeletionMode();
            }
            else if (EndCapsule.ControllerDisconnected.KeyboardAndMouse)
            {
                if (interactPressed)
                {
                    SetDeletionMode(false);
                }
                else if (InputManager.main.mouseAndKeyboard.GetButtonDown(11))
                {
                    SetDeletionMode(true);
                }
            }

        }

        if (usedSlots <= 0)
        {
            SetDeletionMode(false);
        }
    }

    public void SetDeletionMode(bool mode)
    {
        t = 0;
        swapSelection = 0;
        deletionMode = mode;
    }

    public void SwapDeletionMode()
    {
        SetDeletionMode(!deletionMode);
        swapSelection = 1;
    }

    public override MenuWindow OpenWindow()
    {
        t = 0;
        swapSelection = 0;
        current = this;
        var rt = GetComponent<RectTransform>();
        var pos = rt.localPosition.x;
        rt.localPosition = rt.localPosition.Change(x: pos * 0.25f);
        panel.localScale = new Vector3(1, 0, 1);
        saveButtons[lastUsedFile].OnDeselect();
        return base.OpenWindow();
    }

    public void SetSelectedSlot(int choice)
    {
        selectedSlot = choice;
    }

    public void DeleteSelectedSlot(int choice)
    {
        saveButtons[choice].DeletePrompt();
    }

    public void Load()
    {
        if (lastValidSlot != -1)
        {
            LoadSaveSlot(lastValidSlot);
        }
    }
}
