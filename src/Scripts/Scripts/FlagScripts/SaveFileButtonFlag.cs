using DG.Tweening;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;
using System;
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
    
    [ReadOnly] public int saveSlot;
    public CrabFile saveFile;
    public Color newGameColor;
    public Image panel;
    public Image map1;
    public Image map2;
    public Image map3;

    public bool isNewGame;
    public bool isPresetSave;
    public bool isCurrent;
    public bool broken;
    public GameObject continueText;

    public bool deletionMode;
    public Image loadFill;
    public float deleteButtonFillAmount;
    public float deleteButtonFillRate;
    public EventInstance confirmLoopInstance;
    public bool loopInstanceExists;
    public bool isPointerPressed;
    public static string cacheFolder;

    public void OnEnable()
    {
        base.OnEnable();
    }
    
    [Button()]
    public void Init()
    {
        TryDelete(false);
        this.existingGame.SetActive(!this.isNewGame);
        this.UpdateLevelText();
        this.UpdateFileText();
        this.playtimeText.text = SaveLoadManager.GetTimeOfDay(this.saveFile.playTime);
        this.SetDateText(this.saveFile);
        this.continueText.SetActive(this.isCurrent);
        this.areaText.localizationKey = this.saveFile.GetProgression()._currentArea;
        this.subAreaText.localizationKey = this.saveFile.GetProgression()._currentSubArea;
        this.breadCounter.SetToAmount(this.saveFile.player.inventory._breadCurrency.amount);
        this.umamiCounter.SetToAmount(this.saveFile.player.statistics.skillUmamiSpent);
        this.thumbnail.sprite = CacheScreenshots();
        this.Read();
    }
    
    public void InitializeFailed(int index, SaveMenu m = null)
    {
        this.saveSlot = index;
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
        for (int i = 0; i < 3; i++)
        {
            if (i == 0) destinationPath = System.IO.Path.Combine(SaveLoadManager.steamPath, CrabFile.FileName(this.saveSlot));
            else if (i == 1) destinationPath = System.IO.Path.Combine(SaveLoadManager.oculusPath, CrabFile.FileName(this.saveSlot));
            else destinationPath = System.IO.Path.Combine(SaveLoadManager.customPath, CrabFile.FileName(this.saveSlot));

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
        if(threwException)
            UnityEngine.Debug.LogError("Unable to open the explorer at all. Do you need to sudo? Additionally, the path assumed was: " + destinationPath);
    }  
    
    public static void ShowExplorer(string itemPath) {
        itemPath = itemPath.Replace(@"/", @"\");   // explorer doesn't like front slashes
        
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
        this.levelText.text = this.saveFile.player.statistics.GetLevel(this.saveFile);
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
        if(this.saveFile.lastSavedTimeType == SaveLoadManager.SaveLatencyType.AREA)
            this.lastSavedTime.localizationKey = "AREA_SAVED";
        else if(this.saveFile.lastSavedTimeType == SaveLoadManager.SaveLatencyType.SUB_AREA)
            lastSavedTime.localizationKey = "SUB_AREA_SAVED";
        else this.lastSavedTime.localizationKey = "CHECKPOINT_SAVED";
        
        this.lastSavedTime.enabled = this.saveFile.metarooms != null && this.saveFile.metarooms.Count > 0;
    }

    public void IsContinue()
    {
        this.isCurrent = true;
    }

    public void IsDeletionMode(bool deletionMode)
    {
        this.deletionMode = deletionMode;
        this.newGame.SetActive(false);
        if (this.isNewGame) this.panel.color = this.newGameColor;
        this.existingGame.SetActive(true);
    }

    public virtual void LoadGame()
    {
        if (!this.isNewGame)
        {
            this.menu.self.LoadAssociatedGame(this.saveFile);
            return;
        }
        if(control) RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
        this.menu.self.LoadGameFile();
    }

    public bool TryDelete(bool cache = false)
    {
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
            this.deleteButtonFillAmount -= this.deleteButtonFillRate * 2.5f * Time.deltaTime;
            this.loadFill.fillAmount = this.deleteButtonFillAmount;
            if (this.deleteButtonFillAmount < 0) this.deleteButtonFillAmount = 0;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (!this.deletionMode || this.isPointerPressed) return;
        this.isPointerPressed = true;
        this.menu.isDeleting = true;
        this.menu.deletingNow = this;
        this.loadFill.gameObject.SetActive(true);
        this.recentlyCancelled = false;
        if (control)
        {
            this.loopInstanceExists = true;
            Crab.SetParameter(confirmLoopInstance, "Charge", 0);
            RuntimeManager.GetEventDescription(confirmLoop)
                          .createInstance(out this.confirmLoopInstance);
            confirmLoopInstance.start();
            Crab.SetParameter(confirmLoopInstance, "Charge", 1, (int)(((deleteButtonFillRate * 1000) * 1.5f) - 200));
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!this.isPointerPressed) return;
        if (this.deletionMode && this.deleteButtonFillAmount < 1)
        {
            if (control)
            {
                RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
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
        this.loadFill.gameObject.SetActive(false);
    }
    
    public void CacheFile(int slot)
    {
        if (!Directory.Exists(this.menu.cacheFolder)) Directory.CreateDirectory(this.menu.cacheFolder);
        
        string suffix = (slot + 1).ToString();
        File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + ".bin", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + ".bin");
        File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_bu.bin", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + "_bu.bin");
        if (File.Exists(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_jmp_bu.bin")) File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_jmp_bu.bin", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + "_jmp_bu.bin");
        if (File.Exists(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_jmp.bin")) File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_jmp.bin", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + "_jmp.bin");        
        if (File.Exists(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_screenshot.png")) File.Move(this.menu.cacheFolder + Path.DirectorySeparatorChar + "savefile" + suffix + "_screenshot.png", this.menu.cacheFolder + Path.DirectorySeparatorChar + "cachedfile" + suffix + "_screenshot.png");
    }

    public string SetDateText(CrabFile data)
    {
        string date = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(data.modifiedMonth).Substring(0, 3) + " " + data.modifiedDay + " " + data.modifiedYear;
        this.dateText.text = date;
        return date;
    }

}
