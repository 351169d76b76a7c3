using System.Collections;
using UnityEngine;
using PelbeLia;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

public partial class StartScreen : MonoBehaviour
{
    public static StartScreen _instance;
    public static StartScreen instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    public static bool StartScreenIsActive { get; set; } = false;
    public string sceneToLoad;
    public SplashScreen splashScreen;
    public int menuSetting;

    public MenuWindow startWindow;
    public SaveMenu saveFileWindow;
    public MenuWindow optionsWindow;
    public MenuWindow presetWindow;

    [BoxGroup("Normal Game")]
    public CrabFile[] presetCrabFiles;
    [BoxGroup("Normal Game")]
    public string[] overridePresetName;

    [BoxGroup("Menu options")]
    public ButtonFlag continueButton;
    [BoxGroup("Menu options")]
    public ButtonFlag newGameButton;
    [BoxGroup("Menu options")]
    public ButtonFlag demoButton;
    [BoxGroup("Menu options")]
    public ButtonFlag demoButton2;
    [BoxGroup("Menu options")]
    public ButtonFlag demoButton3;
    [BoxGroup("Menu options")]
    public ButtonFlag demoButton4;
    [BoxGroup("Menu options")]
    public ButtonFlag saveFilesButton;
    [BoxGroup("Menu options")]
    public ButtonFlag presetFilesButton;
    [BoxGroup("Menu options")]
    public ButtonFlag testGymButton;

    [BoxGroup("Menu options")]
    public ButtonFlag credits;
    public SaveFileButtonFlag presetButton;

    public SaveMenu savemenu;
    // Shown while a file loads
    public GameObject prompt;

    public bool hide;

    public int saveFileCount;

    public ButtonList buttonList;

    public GameObject xboxGamertagObject;
    public TextMeshProUGUI xboxGamertagText;

    [BoxGroup("Pretitle")]
    public Animator pretitleAnimator;
    [BoxGroup("Pretitle")]
    public float waitForPretitleTime;

    public static bool hasPlayedPreTitle;

    public void Awake()
    {
        instance = this;
    }

    public IEnumerator PretitleSequence()
    {
        bool ingame = IsInGame;

        if(ingame) {
            pretitleAnimator.gameObject.SetActive(false);
            yield break;
        }

        yield return new WaitForSeconds(waitForPretitleTime);

        while(!hasPlayedPreTitle)
        {
            

            if(InputController.WasAccepted())
            {
                AudioStuff.instance.Play2D("LOADING GAME", "UI/");
                hasPlayedPreTitle = true;
            }

            yield return null;
        }

        pretitleAnimator.Play("SkipFade");
        yield return new WaitForSeconds(1);
        pretitleAnimator.enabled = false;
        pretitleAnimator.gameObject.SetActive(false);

        yield break;
    }

    public static bool IsStartScreen()
    {
        return instance != null;
    }
    public void Start()
    {
        Settings.ApplyOptions();
#if !UNITY_PS4
        instance = this;
#endif

        PlatformCalls.instance.CheckSaveFolderExists();

        StartCoroutine(PreloadSlots.PreloadAllSlots());

        menuSetting = Cutscene.menuSetting;
        Init();
    }

    public void Init()
    {
        StartScreenIsActive = false;
        saveFileWindow.canvas.gameObject.SetActive(false);

        if(menuSetting == 0)
        {

        }
        else if(menuSetting == 1)
        {
            startWindow.Close();
            optionsWindow.canvas.gameObject.SetActive(false);
            presetWindow.canvas.gameObject.SetActive(false);
            continueButton.gameObject.SetActive(false);
            demoButton.gameObject.SetActive(false);
            demoButton2.gameObject.SetActive(false);
            demoButton3.gameObject.SetActive(false);
            demoButton4.gameObject.SetActive(false);
            presetFilesButton.gameObject.SetActive(false);
            testGymButton.gameObject.SetActive(false);
            credits.gameObject.SetActive(false);
            splashScreen.Activate(this);
        }
        else if(menuSetting == 2)
        {
            startWindow.Close();
            optionsWindow.canvas.gameObject.SetActive(false);
            presetWindow.canvas.gameObject.SetActive(true);
            SetupPresetLoadButtons(presetCrabFiles, overridePresetName);
        }
    }
    public void DemoInit()
    {
        bool ingame = IsInGame;

        StartScreenIsActive = false;
        saveFileWindow.canvas.gameObject.SetActive(false);
        if(ingame) {
            saveFilesButton.gameObject.SetActive(saveFileCount > 0);
        } else {
            saveFilesButton.gameObject.SetActive(saveFileCount > 0);

            if(!saveFilesButton.gameObject.activeSelf)
                saveFilesButton.gameObject.SetActive(saveFileCount > 0);
        }
        

        optionsWindow.canvas.gameObject.SetActive(false);
        presetWindow.canvas.gameObject.SetActive(false);
        demoButton3.gameObject.SetActive(false);
        demoButton4.gameObject.SetActive(false);

        presetFilesButton.gameObject.SetActive(false);
        testGymButton.gameObject.SetActive(false);
    }

    public void LoadLastUsedSlot()
    {
        MonoBehaviour m = this;

        string manpath = PlatformCalls.instance.DefaultSaveLocation() + "Last_Manual_File.txt";
        string autopath = PlatformCalls.instance.DefaultSaveLocation() + "Last_Auto_File.txt";
        string lastSlotPath_Manual = "";
        string lastSlotPath_Auto = "";
        if(System.IO.File.Exists(manpath))
            lastSlotPath_Manual = System.IO.File.ReadAllText(manpath);

        if(System.IO.File.Exists(autopath))
            lastSlotPath_Auto = System.IO.File.ReadAllText(autopath);

        string result = "";

        Debug.Log("LAST MANUAL PATH: " + lastSlotPath_Manual);
        Debug.Log("LAST AUTO PATH: " + lastSlotPath_Auto);


        if(System.IO.File.Exists(lastSlotPath_Manual))
        {
            result = lastSlotPath_Manual;
        }
        else 
        {
            if(System.IO.File.Exists(lastSlotPath_Auto))
            {
                result = lastSlotPath_Auto;
            }
        }
        if(result != "")
        {
            m.StartCoroutine(SaveFileDatabase.instance.LoadFromSlot(result));
        }
    }

    [Button]
    public void TestLast()
    {
        LoadLastUsedSlot();
    }


    public void OptionsButton()
    {
        startWindow.blockInputWhileOpen = true;
        optionsWindow.canvas.gameObject.SetActive(true);
    }

    public void SetContinueButton()
    {
        continueButton.gameObject.SetActive(saveFileCount > 0);

        continueButton.gameObject.SetActive(saveFileCount > 0);

    }

    public void QuitButton()
    {
        Debug.Log("QUITTING");
        Application.Quit();
    }

    public void SetupPresetLoadButtons(CrabFile[] files, string[] nameOverrides)
    {
        for(int i = 0; i < files.Length; i++)
        {
            CrabFile presetFile = files[i];
            var spawnedPresetButton = Instantiate(presetButton, presetWindow._startingSelectedObject.transform.parent);
            spawnedPresetButton.GetComponentInChildren<TextMeshProUGUI>().text = nameOverrides[i];
            spawnedPresetButton.GetComponent<Button>().onClick.AddListener(() => PlayGameWithFile(presetFile));
            spawnedPresetButton.gameObject.SetActive(true);
        }
    }

    public void OverrideLoad(int level)
    {
        presetWindow.Close();
    }

    public void GoToTestGym()
    {
        Load(false);
    }
    public static void Load(bool isNewGame)
    {
        Loader.instance.StartLoadCoroutine(LoadFromTitle());
    }

    public static IEnumerator LoadFromTitle()
    {
        yield return Loader.instance.Initial();
        yield return null;
        Loader.hasLoaded = true;
        yield break;
    }

    public void PlayGameWithFile(CrabFile file)
    {
        PlayGameWithFile(file, true);
    }

    public void PlayGameWithFile(CrabFile file, bool isNewGame)
    {
        if(!isNewGame) {
            savemenu.blockInputWhileOpen = true;
        }


        BootSave.needsIntro = isNewGame;
        BootSave.needsPopulate = isNewGame;

        Load(isNewGame);
        if(isNewGame == false) {
            Debug.Log("LOADING FROM FILE");
            SaveFileDatabase.instance.LoadFromSlot(file.filePath);
        }

        file.isNewGame = isNewGame;


        var undohide = this;
        undohide.StartCoroutine(UndoHide());
        IEnumerator UndoHide()
        {
            yield return null;
            file.Load();
            hide = false;
            StartScreenIsActive = false;
        }


    }
    public void VeryFirstNewGame()
    {
        Cutscene.menuSetting = 1;
        Cutscene.initialCutscene = true;
        CrabFile file = new CrabFile(true);

        file.NewGameInitial();
        ExtStaticSave.AutosaveNoLastPos();
    }
    public void TitleCredits()
    {
        Cutscene.initialCutscene = false;
        Cutscene.menuSetting = 1;
        Load(false);
    }

    public void OnDestroy()
    {
        PauseManager.instance.TitleScreenIsActive = false;
        StartScreenIsActive = false;

    }

    public void OnDisable()
    {

        StartScreenIsActive = false;
    }

    public void OnEnable()
    {
        
    }
}
