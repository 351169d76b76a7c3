// The title scene (build index 0) and the first level, built in code as the Unity editor would have saved them: the
// objects that wake there and the inspector references they need. Assets (the player and no-clip camera prefabs,
// the Moon Snail Shell collection) are made here too; art and sound have no stand-in, so they are left empty.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class TitleScene
{
    public const string FirstLevel = "Tutorial";

    public static void Register()
    {
        Engine.AddScene("Title", Build);
        Engine.AddScene(FirstLevel, BuildFirstLevel);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static T Window<T>(string name, Transform parent, bool active = true) where T : MenuWindow
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        var canvas = go.AddComponent<Canvas>();
        go.SetActive(active);
        var window = go.AddComponent<T>();
        window.canvas = canvas;
        return window;
    }

    static ButtonFlag Button(string name, Transform parent)
    {
        var flag = Make<ButtonFlag>(name, parent);
        flag.button = flag.gameObject.AddComponent<Button>();
        flag.label = Make<TextMeshProUGUI>("Label", flag.transform);
        flag.label.text = name;
        return flag;
    }

    static GameObject PlayerPrefab()
    {
        var prefab = Engine.NewPrefab("Player");
        prefab.AddComponent<Rigidbody>();
        Make<GroundDetector>("GroundDetector", prefab.transform);
        Make<GrabRadius>("GrabRadius", prefab.transform).radius = 2f;
        prefab.AddComponent<CapsuleCollider>();
        prefab.AddComponent<Animator>();
        var player = prefab.AddComponent<Player>();
        player.playerStats = ScriptableObject.CreateInstance<PlayerStats>();
        player.animator = prefab.GetComponent<Animator>();
        prefab.AddComponent<ComponentsController>().stepSoundPlayer = prefab.AddComponent<AudioSource>();
        prefab.AddComponent<PlayerInputRewired>();
        return prefab;
    }

    // The GUI of every scene: windows, HUD, prompts and the EventSystem with its input module.
    static GUIManager BuildGUI()
    {
        var gui = Make<GUIManager>("GUIManager");
        gui._eventSystem = Make<EventSystem>("EventSystem", gui.transform);
        gui._eventSystem.gameObject.AddComponent<StandaloneInputModule>();
        gui.gameplayCanvas = Make<Canvas>("GameplayCanvas", gui.transform);
        gui.promptCanvas = Make<Canvas>("PromptCanvas", gui.transform);
        gui.letterboxTop = Make<RectTransform>("LetterboxTop", gui.gameplayCanvas.transform);
        gui.letterboxBottom = Make<RectTransform>("LetterboxBottom", gui.gameplayCanvas.transform);
        gui.HUD = Make<HUDManager>("HUD", gui.gameplayCanvas.transform);
        gui.HUD.canvas = gui.gameplayCanvas;
        gui.HUD.healthBar = Make<UIBar>("HealthBar", gui.HUD.transform);
        gui.HUD.healthBar.fill = Make<Image>("Fill", gui.HUD.healthBar.transform);
        gui.HUD.addedClipsText = Make<TextMeshProUGUI>("AddedClips", gui.HUD.transform);
        gui.glideMeter = Make<Image>("GlideMeterFill", gui.gameplayCanvas.transform);
        gui.pauseMenu = Window<PauseMenuManager>("PauseMenu", gui.gameplayCanvas.transform, false);
        gui.pauseMenu.saveFileThumbnail = Make<SaveFileButtonFlag>("SaveThumbnail", gui.pauseMenu.transform);
        gui.pauseMenu.SetStartingSelectedObject(Button("Resume", gui.pauseMenu.transform).button);
        gui.contextPrompt = Make<ContextPrompt>("ContextPrompt", gui.promptCanvas.transform);
        gui.contextPrompt.prompt = Make<LocalizedText>("Prompt", gui.contextPrompt.transform);
        gui.contextPrompt.button = Make<LocalizedText>("Button", gui.contextPrompt.transform);
        gui.subtitleText = Make<TextMeshProUGUI>("Subtitles", gui.gameplayCanvas.transform);
        gui.videoPlayer = gui.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        gui.videoTexture = Make<RawImage>("Video", gui.gameplayCanvas.transform);
        gui.glideMeterObject = Make<RectTransform>("GlideMeter", gui.gameplayCanvas.transform);

        return gui;
    }

    static void Build()
    {
        Make<OptionsManager>("OptionsManager");
        Make<ControlsManager>("ControlsManager");
        var events = Make<EventManager>("EventManager");
        var passengers = Make<PassengerManager>("PassengerManager");

        BuildGUI();

        var noClip = Engine.NewPrefab("NoClipCam");
        noClip.SetActive(false);
        noClip.AddComponent<NoClipCam>();

        var gm = new GameObject("GameManager");
        gm.SetActive(false);
        var manager = gm.AddComponent<GameManager>();
        manager._events = events;
        manager._pm = passengers;
        manager.noClipCamObj = noClip;
        manager.playerPrefab = PlayerPrefab();
        manager.mssCollection = ScriptableObject.CreateInstance<MSSCollection>();
        var warning = Window<MenuWindow>("SaveFailedWarning", gm.transform, false);
        Make<TextMeshProUGUI>("Text", warning.transform);
        manager.saveFailedWarningWindow = warning;
        gm.AddComponent<CheckpointController>();
        gm.AddComponent<UIReferences>();
        gm.SetActive(true);

        var loading = Make<LoadingScreen>("LoadingScreen");
        loading.canvas = loading.gameObject.AddComponent<Canvas>();
        loading.anim = Make<Animator>("Anim", loading.transform);
        loading.loadingText = Make<LocalizedText>("LoadingText", loading.transform);
        loading.textOpacityCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        var loader = Make<Loader>("Loader");
        loader.firstScene = FirstLevel;
        loader.gameObject.AddComponent<InputController>();
        loader.gameObject.AddComponent<AudioStuff>();

        var canvas = Make<Canvas>("TitleCanvas").transform;
        var splash = Window<SplashScreen>("SplashScreen", canvas);
        splash.splashAnimator = splash.gameObject.AddComponent<Animator>();
        splash.areaText = Make<TextMeshProUGUI>("AreaText", splash.transform);
        splash.startButtons = Window<MenuWindow>("StartButtons", splash.transform);
        var newGame = Button("New Game", splash.startButtons.transform);
        splash.startButtons.SetStartingSelectedObject(newGame.button);
        ((Button)newGame.button).onClick.AddListener(splash.NewGame);

        var start = Make<StartScreen>("StartScreen", canvas);
        start.sceneToLoad = FirstLevel;
        start.splashScreen = splash;
        start.startWindow = splash.startButtons;
        start.optionsWindow = Window<MenuWindow>("Options", canvas, false);
        start.presetWindow = Window<MenuWindow>("Presets", canvas, false);
        start.saveFileWindow = start.savemenu = Window<SaveMenu>("SaveMenu", canvas, false);
        start.continueButton = Button("Continue", splash.startButtons.transform);
        ((Button)start.continueButton.button).onClick.AddListener(start.LoadLastUsedSlot);
        start.presetCrabFiles = new CrabFile[0];
        start.overridePresetName = new string[0];
    }

    static void BuildFirstLevel()
    {
        Make<BoxCollider>("Ground").size = new Vector3(200f, 1f, 200f);
        var camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 4f, -8f);
        camera.gameObject.AddComponent<AmplifyColorBase>();
        camera.gameObject.AddComponent<CameraController>();
        Make<PlayerSpawnPoint>("PlayerSpawnPoint").transform.position = new Vector3(0f, 1f, 0f);
        Make<BossFightManager>("BossFightManager");
        BuildGUI();
    }
}
