/*
 * One slot of the save menu. Init fills the slot from its CrabFile: level, completion, playtime,
 * save date, area keys, currencies and a cached area picture. InitializeFailed shows an error
 * state instead. In deletion mode, pressing the slot starts a hold. Update grows a fill by
 * deleteButtonFillRate per second, and the file is handed to the menu for deletion when the fill
 * reaches 1 or the slot is released once full. An early release cancels the hold, plays a fail
 * sound and drains the fill at 2.5 times that rate.
 */
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class SaveFileButtonFlag : ButtonFlag, ISelectHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
{
    [BoxGroup("References")] public SaveMenu menu;
    [BoxGroup("References")] public TextMeshProUGUI fileText;
    [BoxGroup("References")] public TextMeshProUGUI playtimeText;
    [BoxGroup("References")] public TextMeshProUGUI dateText;
    [BoxGroup("References")] public TextMeshProUGUI levelText;
    [BoxGroup("References")] public LocalizedText areaText;
    [BoxGroup("References")] public LocalizedText lastSavedTime;
    [BoxGroup("References"),FormerlySerializedAs("mssNameText")] public LocalizedText subAreaText;
    [BoxGroup("References")] public Image thumbnail;
    [BoxGroup("References")] public GameObject newGame;
    [BoxGroup("References")] public GameObject existingGame;
    [BoxGroup("References")] public GameObject error;
    [BoxGroup("References")] public CurrencyCounter breadCounter;
    [BoxGroup("References")] public CurrencyCounter umamiCounter;
    [BoxGroup("References")] public Selectable deleteButton;
    
    /// <summary>
    /// Slot index passed to the menu for loading and to the save path lookups when opening the file
    /// explorer.
    /// </summary>
    [ReadOnly] public int saveSlot;
    public CrabFile saveFile;
    public Color newGameColor;
    public Image panel;
    public Image map1;
    public Image map2;
    public Image map3;

    /// <summary>
    /// True for a free slot. LoadGame then plays the fail sound before it still asks the menu to
    /// load the slot.
    /// </summary>
    public bool isNewGame;
    public bool isPresetSave;
    public bool isCurrent;
    public bool broken;
    public GameObject continueText;

    public bool deletionMode;
    public Image loadFill;
    /// <summary>
    /// Progress of the delete hold, starting at 0 and deleting at 1 or more; it is copied into
    /// loadFill.fillAmount each frame it changes.
    /// </summary>
    public float deleteButtonFillAmount;
    /// <summary>
    /// Fill gained per second while held; a rate of 0.5 means a two-second hold.
    /// </summary>
    public float deleteButtonFillRate;
    public EventInstance confirmLoopInstance;
    public bool loopInstanceExists;
    public bool isPointerPressed;
    public static string cacheFolder;
    /// <summary>
    /// Set when a hold is cancelled and cleared 0.3 real seconds later by WaitCancelTime; a new
    /// press clears it at once.
    /// </summary>
    public bool recentlyCancelled;
    public bool hasOptionalShell;
    public string confirmFail;
    public string confirmLoop;

    public void OnEnable()
    {
        base.OnEnable();
    }
    
    [Button()]
    public void Init()
    {
        // If a delete hold is still pressed, this completes the deletion before the slot is
        // refilled; otherwise it returns false and does nothing.
        TryDelete(false);
        this.existingGame.SetActive(!this.isNewGame);
        // A free slot has no file, so the file-based fields below keep whatever they held.
        if (this.saveFile == null) return;
        this.UpdateLevelText();
        this.UpdateFileText();
        this.playtimeText.text = SaveDataMgr.GetTimeOfDay(this.saveFile.locationData.analytics.totalPlayTime);
        this.SetDateText(this.saveFile);
        this.continueText.SetActive(this.isCurrent);
        // These are localization keys, not text; Read at the end of Init turns them into messages.
        this.areaText.localizationKey = this.saveFile.locationData.recentAreaNameIndex;
        this.subAreaText.localizationKey = this.saveFile.currLocation;
        this.breadCounter.SetToAmount(this.saveFile.locationData.analytics.clipsTotal);
        this.umamiCounter.SetToAmount((int)this.saveFile.locationData.umami);
        // Falls back to the sprite already on the thumbnail when the area has no picture.
        this.thumbnail.sprite = CacheScreenshots();
        this.Read();
    }

    // A slot of the save menu: its file (null if the slot is free) and the texts the menu made for it
    public void Init(CrabFile file, int slot, string levelString, string newFileString, bool isNewGame, int gems)
    {
        // Initialize ends in the parameterless Init, which sets levelText from the file's
        // currWorld and the umami count from the file; the two lines after it overwrite both with
        // the menu's levelString and gems.
        this.isNewGame = isNewGame;
        this.newGame.SetActive(isNewGame);
        if (isNewGame) this.fileText.text = newFileString;
        this.Initialize(slot, file);
        this.levelText.text = levelString;
        this.umamiCounter.SetToAmount(gems);
    }

    /// <summary>
    /// Shared by all slots for the program's lifetime and keyed by area key, with a null key stored
    /// as an empty string. A failed load is stored as null, so a missing picture is not searched
    /// for again.
    /// </summary>
    static readonly Dictionary<string, Sprite> screenshots = new Dictionary<string, Sprite>();

    // The picture of the area the file was saved in (Resources/SaveThumbnails/<area key>), loaded once
    public Sprite CacheScreenshots()
    {
        string area = this.saveFile.locationData.recentAreaNameIndex ?? "";
        if (!screenshots.TryGetValue(area, out Sprite shot)) screenshots[area] = shot = Resources.Load<Sprite>("SaveThumbnails/" + area);
        // Unity's null check, so a null or destroyed sprite falls back to the current thumbnail
        // sprite.
        return shot != null ? shot : this.thumbnail.sprite;
    }

    // Shows the texts of the keys set
    public void Read()
    {
        // The last-saved key must be chosen before UpdateMessage renders it, so RefreshLastSaved
        // runs first.
        this.RefreshLastSaved();
        this.areaText.UpdateMessage();
        this.subAreaText.UpdateMessage();
        this.lastSavedTime.UpdateMessage();
    }

    // Leaving the slot drops a delete begun on it
    public void OnDeselect()
    {
        this.isPointerPressed = false;
        this.deleteButtonFillAmount = 0;
        this.loadFill.fillAmount = 0;
    }

    // Deleting asks for the hold: the slot fills and is deleted when full
    public void DeletePrompt()
    {
        // Reuses the pointer-down path, so it does nothing unless deletion mode is on and no hold
        // is running.
        this.OnPointerDown(null);
    }

    public IEnumerator WaitCancelTime()
    {
        // Uses real time, so a paused time scale does not stall the cancel window.
        yield return new WaitForSecondsRealtime(0.3f);
        this.recentlyCancelled = false;
    }
    
    public void InitializeFailed(int index, SaveMenu m = null)
    {
        this.saveSlot = index;
        // The slot shows the error overlay and hides its existing-game content. With isNewGame
        // false, LoadGame hands the slot to the menu without the fail sound.
        this.error.SetActive(true);
        this.TryDelete(false);
        this.existingGame.SetActive(false);
        this.isNewGame = false;
        this.isPresetSave = false;
        if (m) this.menu = m;
        this.isCurrent = false;
    }

    public void OpenExplorerToSlot()
    {
        bool threwException = true;
        string destinationPath = String.Empty;
        // Tries three targets in order: the slot's save file, its backup path, then the save
        // folder. The first one that opens without throwing ends the loop.
        for (int i = 0; i < 3; i++)
        {
            if (i == 0) destinationPath = SaveDataMgr.GetSavePath(this.saveSlot);
            else if (i == 1) destinationPath = SaveDataMgr.GetSavePath(this.saveSlot).ToBackupPath(SaveDataMgr.GetSavePath(this.saveSlot));
            else destinationPath = SaveDataMgr.saveFolder;

            try
            {
                ShowExplorer(destinationPath);
                threwException = false;
                break;
            } 
            catch(Exception failed)
            {
                UnityEngine.Debug.LogError(i + " unable to open the explorer to the destination path due to: " + failed);
            }
        }
        // When all three fail, destinationPath holds the last target tried, the save folder.
        if(threwException)
            UnityEngine.Debug.LogError("Unable to open the explorer at all. Do you need to sudo? Additionally, the path assumed was: " + destinationPath);
    }  
    
    public static void ShowExplorer(string itemPath) {
        itemPath = itemPath.Replace(@"/", @"\");   // explorer doesn't like front slashes
        
        // On the Linux player a script from streaming assets gets the path; on other platforms
        // explorer.exe is asked to select the item. Quotes are stripped from the path so it can be
        // wrapped in a single pair.
        if (UnityEngine.Application.platform == RuntimePlatform.LinuxPlayer)
        {
            string path = Application.streamingAssetsPath + "/openFileExplorerLinux.sh";
            Process.Start(path, "\"" + itemPath.Replace("\"", string.Empty) + "\"");
        }
        else Process.Start("explorer.exe", "/select,\"" + itemPath.Replace("\"", string.Empty) + "\"");
    }
    public void UpdateLevelText()
    {
        if (this.saveFile == null) return;
        this.levelText.text = this.saveFile.currWorld;
    }

    public void UpdateFileText()
    {
        if (this.saveFile == null) return;
        this.fileText.text = this.saveFile.GetCompletionText();
    }

    public void Initialize(int index, CrabFile file, SaveMenu menu = null)
    {
        this.saveSlot = index;
        this.saveFile = file;
        if (menu) this.menu = menu;
        
        this.Init();
    }
    
    public void RefreshLastSaved()
    {
        // The key follows where the player will spawn: zone gives AREA_SAVED, world point gives
        // SUB_AREA_SAVED, and any other value gives CHECKPOINT_SAVED.
        if(this.saveFile.locationData.spawnIn == PlayerLocationData.SpawnIn.Zone)
            this.lastSavedTime.localizationKey = "AREA_SAVED";
        else if(this.saveFile.locationData.spawnIn == PlayerLocationData.SpawnIn.WorldPoint)
            lastSavedTime.localizationKey = "SUB_AREA_SAVED";
        else this.lastSavedTime.localizationKey = "CHECKPOINT_SAVED";
        
        // The label is hidden when analytics are missing or the file has a save count of zero.
        this.lastSavedTime.enabled = this.saveFile.locationData.analytics != null && this.saveFile.locationData.analytics.timesSaved > 0;
    }

    public void IsContinue()
    {
        this.isCurrent = true;
    }

    public void IsDeletionMode(bool deletionMode)
    {
        this.deletionMode = deletionMode;
        // Deletion mode shows the existing-game layout on every slot; free slots also get
        // newGameColor on their panel.
        this.newGame.SetActive(false);
        if (this.isNewGame) this.panel.color = this.newGameColor;
        this.existingGame.SetActive(true);
    }

    public virtual void LoadGame()
    {
        // Both branches hand the slot index to the menu. Only a free slot plays the fail sound
        // first, and only when control is set.
        if (!this.isNewGame)
        {
            this.menu.LoadSaveSlot(this.saveSlot);
            return;
        }
        if(control) RuntimeManager.PlayOneShot(confirmFail);
        this.menu.LoadSaveSlot(this.saveSlot);
    }

    public bool TryDelete(bool cache = false)
    {
        // Only a running hold can delete. The method returns whether deletion was requested. With
        // cache true, the slot's files are first moved into the cache folder.
        if (!this.isPointerPressed) return false;
        if (cache) CacheFile(this.saveSlot);
        this.menu.DeleteFile(this.saveFile, this);
        return true;
    }

    public override void Update()
    {
        base.Update();
        if (this.isPointerPressed)
        {
            // At a rate of 0.5 and 60 fps the fill grows about 0.0083 per frame, so it reaches 1
            // after about two seconds and TryDelete runs.
            this.deleteButtonFillAmount += this.deleteButtonFillRate * Time.deltaTime;
            this.loadFill.fillAmount = this.deleteButtonFillAmount;
            if (this.deleteButtonFillAmount >= 1)
                this.TryDelete();
        }
        else if(this.deletionMode) this.UpdateDeletion();
    }

    public void UpdateDeletion()
    {
        if (this.deleteButtonFillAmount > 0)
        {
            // Drains 2.5 times faster than it fills and is clamped at 0: at a rate of 0.5, a full
            // bar empties in 0.8 seconds.
            this.deleteButtonFillAmount -= this.deleteButtonFillRate * 2.5f * Time.deltaTime;
            this.loadFill.fillAmount = this.deleteButtonFillAmount;
            if (this.deleteButtonFillAmount < 0) this.deleteButtonFillAmount = 0;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Ignored outside deletion mode and while a hold is already running, so a second press
        // cannot start a second sound loop.
        if (!this.deletionMode || this.isPointerPressed) return;
        this.isPointerPressed = true;
        // Registers this slot with the menu as the one being deleted; a cancelled release clears
        // both fields again.
        this.menu.isDeleting = true;
        this.menu.deletingNow = this;
        this.loadFill.gameObject.SetActive(true);
        this.recentlyCancelled = false;
        if (control)
        {
            this.loopInstanceExists = true;
            confirmLoopInstance.setParameterByName("Charge", 0);
            RuntimeManager.GetEventDescription(confirmLoop)
                          .createInstance(out this.confirmLoopInstance);
            confirmLoopInstance.start();
            // Tweens the loop's Charge parameter from 0 to 1 over (rate × 1000 × 1.5 − 200) / 1000
            // seconds. A rate of 0.5 gives (750 − 200) / 1000 = 0.55 seconds.
            DOVirtual.Float(0, 1, (((deleteButtonFillRate * 1000) * 1.5f) - 200) / 1000f, v => confirmLoopInstance.setParameterByName("Charge", v));
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        // A release with no running hold is ignored.
        if (!this.isPointerPressed) return;
        // An early release in deletion mode cancels the hold and leaves the fill to drain in
        // UpdateDeletion. Any other release of a running hold asks for deletion.
        if (this.deletionMode && this.deleteButtonFillAmount < 1)
        {
            if (control)
            {
                RuntimeManager.PlayOneShot(confirmFail);
                confirmLoopInstance.setParameterByName("Charge", 0);
                confirmLoopInstance.release();
            }
            this.isPointerPressed = false;
            this.menu.isDeleting = false;
            this.menu.deletingNow = null;
            this.recentlyCancelled = true;
            this.StartCoroutine(WaitCancelTime());
            this.loopInstanceExists = false;
        }
        else this.TryDelete();
        // The fill image is hidden on every handled release, whether cancelled or not.
        this.loadFill.gameObject.SetActive(false);
    }
    
    public void CacheFile(int slot)
    {
        // Moves crabsave<slot> to cachedfile<slot> in the menu's cache folder, overwriting any
        // earlier cache, and does the same for the _bu backup when it exists. Slot 2, for example,
        // moves crabsave2 to cachedfile2.
        if (!Directory.Exists(this.menu.cacheFolder)) Directory.CreateDirectory(this.menu.cacheFolder);
        
        string suffix = slot.ToString();
        File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "crabsave" + suffix, this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix, true);
        if (File.Exists(this.menu.cacheFolder + Path.DirectorySeparatorChar + "crabsave" + suffix + "_bu")) File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "crabsave" + suffix + "_bu", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + "_bu", true);
    }

    public string SetDateText(CrabFile data)
    {
        // timeOfSave is read as year, month and day at indexes 0, 1 and 2; GetMonthName expects
        // the month as 1 to 12.
        int[] saved = data.locationData.analytics.timeOfSave;
        string month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(saved[1]);
        // The month name is cut to at most three letters, followed by the day and year. With
        // English month names, month 3 shows as Mar.
        string date = month.Substring(0, Math.Min(3, month.Length)) + " " + saved[2] + " " + saved[0];
        this.dateText.text = date;
        return date;
    }

}
