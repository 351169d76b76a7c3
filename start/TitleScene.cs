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
        go.AddComponent<Canvas>();
        go.SetActive(active);
        return go.AddComponent<T>();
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
        prefab.AddComponent<CapsuleCollider>();
        prefab.AddComponent<Animator>();
        var player = prefab.AddComponent<Player>();
        player.animator = prefab.GetComponent<Animator>();
        prefab.AddComponent<ComponentsController>().stepSoundPlayer = prefab.AddComponent<AudioSource>();
        prefab.AddComponent<PlayerInputRewired>();
        return prefab;
    }

    static void Build()
    {
        Make<OptionsManager>("OptionsManager");
        Make<ControlsManager>("ControlsManager");
        var events = Make<EventManager>("EventManager");
        var passengers = Make<PassengerManager>("PassengerManager");

        var gui = Make<GUIManager>("GUIManager");
        gui._eventSystem = Make<EventSystem>("EventSystem", gui.transform);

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
        newGame.onClick.AddListener(splash.NewGame);

        var start = Make<StartScreen>("StartScreen", canvas);
        start.sceneToLoad = FirstLevel;
        start.splashScreen = splash;
        start.startWindow = splash.startButtons;
        start.optionsWindow = Window<MenuWindow>("Options", canvas, false);
        start.presetWindow = Window<MenuWindow>("Presets", canvas, false);
        start.saveFileWindow = start.savemenu = Window<SaveMenu>("SaveMenu", canvas, false);
        start.continueButton = Button("Continue", splash.startButtons.transform);
        start.continueButton.onClick.AddListener(start.LoadLastUsedSlot);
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
    }
}
