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
        return Button<ButtonFlag>(name, parent);
    }

    static T Button<T>(string name, Transform parent) where T : ButtonFlag
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        var flag = go.AddComponent<T>();
        flag.button = flag.gameObject.AddComponent<Button>();
        flag.label = Make<TextMeshProUGUI>("Label", flag.transform);
        flag.label.text = name;
        go.SetActive(true);
        return flag;
    }

    // The player's data asset: plain values for walking, air control, drag, gravity, jumping, dodging and the fork.
    static PlayerStats Stats()
    {
        var stats = ScriptableObject.CreateInstance<PlayerStats>();
        stats.walkAccelerationRate = 40f;
        stats.walkAccelerationRateAir = 20f;
        stats.maxAirControlVelocity = 8f;
        stats.sprintAccelerationRate = 20f;
        stats.blockAccelerationMultiplier = 0.5f;
        stats.groundDragStatic = 5f;
        stats.groundDragMoving = 5f;
        stats.airDrag = 1f;
        stats.gravity = 20f;
        stats.viewLerpRateWalking = 10f;
        stats.viewLerpRateSprinting = 8f;
        stats.jumpForce = 8f;
        stats.timeBetwenJumps = 0.2f;
        stats.initDodgeSpeedMed = 15f;
        stats.dodgeForceTimeMed = 0.3f;
        stats.dodgeInvincibilityFramesMed = 10;
        stats.initDodgeSpeedAir = 12f;
        stats.dodgeForceTimeAir = 0.25f;
        stats.airDodgeUpwardForce = 2f;
        stats.dodgeCooldown = 1f;
        stats.stepbackDodgeStats = new StepbackDodgeStats(6, 0.2f, 0.2f, 10f, 0.2f);
        stats.maxSpearRange = 20f;
        stats.spearHitMask = ~0;
        stats.throwCooldown = 0.5f;
        stats.autoAimMask = ~0;
        // A grapple point swings the crab at 15 m/s, 1.5 m under it halfway
        stats.grapplePointLaunchSpeed = 15f;
        stats.minGrapplePointDescent = 1.5f;
        stats.grapplePointSwingCurve = new AnimationCurve(new Keyframe(0f, 0f, 3f, 3f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f, -3f, -3f));
        // It climbs at 30 m/s² against a drag of 8 (under 4 m/s), clings at 10 m/s² and boosts 1.5 m/s over the top
        stats.climbForce = 30f;
        stats.clingForce = 10f;
        stats.climbDrag = 8f;
        stats.climbBoostForce = 1.5f;
        stats.wallJumpForce = 6f;
        return stats;
    }

    // The fork the player throws: a small ball flying at 20 m/s.
    static GameObject SpearPrefab()
    {
        var prefab = Engine.NewPrefab("Spear");
        prefab.AddComponent<SphereCollider>().radius = 0.1f;
        prefab.AddComponent<Rigidbody>().useGravity = false;
        var projectile = prefab.AddComponent<ProjectileEntity>();
        projectile.maxRange = 20f;
        projectile.defaultSpeed = 20f;
        return prefab;
    }

    // The fork in a crab view's claw: a blank placeholder for its mesh and material at each level the blacksmith takes
    // it to
    static void Fork(PlayerView view)
    {
        view.forkMF = Make<MeshFilter>("Fork", view.transform);
        view.forkMR = view.forkMF.gameObject.AddComponent<MeshRenderer>();
        view.forkMats = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
        view.forkMR.sharedMaterial = view.forkMats[0];
        view.forkMeshes = new[] { new Mesh(), new Mesh(), new Mesh() };
    }

    static GameObject PlayerPrefab()
    {
        var prefab = Engine.NewPrefab("Player");
        prefab.tag = "Player";
        prefab.layer = 8;
        prefab.AddComponent<Rigidbody>();
        var ground = Make<GroundDetector>("GroundDetector", prefab.transform);
        ground.radius = 0.2f;
        ground.offset = new Vector3(0f, -1f, 0f);
        ground.testGround = true;
        Make<GrabRadius>("GrabRadius", prefab.transform).radius = 2f;
        prefab.AddComponent<CapsuleCollider>();
        // The body that trigger zones and cutscene triggers feel: a child collider tagged PlayerMain
        var body = Make<SphereCollider>("Body", prefab.transform);
        body.isTrigger = true;
        body.tag = "PlayerMain";
        prefab.AddComponent<Animator>();
        // The costume pieces it wears, which the status tab's puppet copies
        prefab.AddComponent<CostumeHelper>();
        var player = prefab.AddComponent<Player>();
        player.startingHealth = 5;
        player.playerStats = Stats();
        player.animator = prefab.GetComponent<Animator>();
        player.spearProjectile = SpearPrefab();
        player.spearHandVisual = Make<Transform>("SpearHand", prefab.transform);
        var view = prefab.AddComponent<PlayerView>();
        view.player = player;
        view.footstepsRunParticle = Make<ParticleSystem>("FootstepsRun", prefab.transform);
        Fork(view);
        prefab.AddComponent<ComponentsController>().stepSoundPlayer = prefab.AddComponent<AudioSource>();
        prefab.AddComponent<PlayerInputRewired>();
        prefab.AddComponent<Lifecycle>();
        prefab.AddComponent<KrillInteractablesDetector>();
        // The worn shell's ability runs through the tech holder (a blank shock for Freeze); status effects go on the crab
        var techs = prefab.AddComponent<TechHolder>();
        techs.player = player;
        techs.stats = player.playerStats;
        techs.view = view;
        techs.shockParticle = Engine.NewPrefab("Shock").AddComponent<ParticleSystem>();
        prefab.AddComponent<EntityStatusEffects>();
        // The detectors it climbs with: its body feels the climbable walls' triggers, a stair detector on the front of
        // its body, 0.65 m over its feet, looks 40° down onto the step it reaches and raises it at 3 m/s onto steps of
        // 0.2 to 0.4 m (its casts reach 0.5 m, short of the next riser), a ledge detector casts down from 2 m over its feet
        body.gameObject.AddComponent<ClimbDetector>();
        var stairs = Make<StairDetector>("StairDetector", prefab.transform);
        stairs.transform.localPosition = new Vector3(0f, -0.35f, 0.5f);
        stairs.transform.localRotation = Quaternion.Euler(40f, 0f, 0f);
        stairs.raiseRate = 3f;
        stairs.maxStairDistance = 0.5f;
        var ledge = Make<LedgeDetector>("LedgeDetector", prefab.transform);
        ledge.offset = new Vector3(0f, 1f, 0f);
        ledge.castStartingHeight = 1.5f;
        return prefab;
    }

    // The rows of an options window that the options code reads: a slider for each volume the settings keep.
    static void OptionRows(MenuWindow window)
    {
        var list = Make<AutoPopulatedList>("List", window.transform);
        list.listTransform = Make<Transform>("Spawned", list.transform);
        list.nothingHereObject = new GameObject("NothingHere");
        list.nothingHereObject.transform.SetParent(list.transform, false);
        foreach (string index in UserSettings.allSliderOptions)
        {
            var row = new GameObject(index);
            row.SetActive(false);
            row.transform.SetParent(list.transform, false);
            var option = row.AddComponent<OptionsMenuOption>();
            option.optionType = OptionsMenuOption.OPTIONTYPE.Slider;
            option.optionIndex = index;
            option.slider = row.AddComponent<Slider>();
            option.slider.onValueChanged.AddListener(option.SetSlider);
            option.sliderValueText = Make<TextMeshProUGUI>("Value", row.transform);
            option.displayAsPercentage = true;
            option.percentageMultiplier = 100;
            option.enumButton = Make<Button>("Preset", row.transform);
            option.enumButton.gameObject.AddComponent<BasicMenuButton>().interact = option.enumButton;
            option.enumButton.gameObject.SetActive(false);
            row.SetActive(true);
            if (window.GetStartingSelectedObject() == null)
            {
                window.SetStartingSelectedObject(option.slider);
            }
        }
    }

    public static Notification NotificationView(string name, Transform parent)
    {
        var notification = Make<Notification>(name, parent);
        notification.smallName = Make<LocalizedText>("Name", notification.transform);
        notification.smallAmount = Make<TextMeshProUGUI>("Amount", notification.transform);
        notification.smallIcon = Make<Image>("Icon", notification.transform);
        notification.bg = notification.gameObject.AddComponent<Image>();
        notification.anim = notification.gameObject.AddComponent<Animator>();
        var prompt = Make<PromptTimer>("Prompt", notification.transform);
        prompt.fill = Make<Image>("Fill", prompt.transform);
        notification.prompt = prompt.gameObject;
        return notification;
    }

    // The pause menu's save thumbnail: the views SaveFileButtonFlag.Init fills from the active file.
    static SaveFileButtonFlag SaveThumbnail(Transform parent)
    {
        var thumbnail = Button<SaveFileButtonFlag>("SaveThumbnail", parent);
        thumbnail.fileText = Make<TextMeshProUGUI>("File", thumbnail.transform);
        thumbnail.playtimeText = Make<TextMeshProUGUI>("Playtime", thumbnail.transform);
        thumbnail.dateText = Make<TextMeshProUGUI>("Date", thumbnail.transform);
        thumbnail.levelText = Make<TextMeshProUGUI>("Level", thumbnail.transform);
        thumbnail.areaText = Make<LocalizedText>("Area", thumbnail.transform);
        thumbnail.subAreaText = Make<LocalizedText>("SubArea", thumbnail.transform);
        thumbnail.lastSavedTime = Make<LocalizedText>("LastSaved", thumbnail.transform);
        thumbnail.thumbnail = Make<Image>("Thumbnail", thumbnail.transform);
        thumbnail.existingGame = new GameObject("ExistingGame");
        thumbnail.existingGame.transform.SetParent(thumbnail.transform, false);
        thumbnail.continueText = new GameObject("Continue");
        thumbnail.continueText.transform.SetParent(thumbnail.transform, false);
        thumbnail.breadCounter = Make<CurrencyCounter>("Clips", thumbnail.transform);
        thumbnail.breadCounter.amountText = Make<TextMeshProUGUI>("Amount", thumbnail.breadCounter.transform);
        thumbnail.umamiCounter = Make<CurrencyCounter>("Umami", thumbnail.transform);
        thumbnail.umamiCounter.amountText = Make<TextMeshProUGUI>("Amount", thumbnail.umamiCounter.transform);
        return thumbnail;
    }

    // The first level's tutorials as its data holds them, each its type, title and text: an asset the level loads once
    // (it lists them then) and keeps through its reloads; a new title loads it anew.
    static TutorialCollection tutorials;

    static TutorialCollection Tutorials()
    {
        var collection = ScriptableObject.CreateInstance<TutorialCollection>();
        var types = new[] { TutorialCollection.Tutorials.Movement, TutorialCollection.Tutorials.Jump, TutorialCollection.Tutorials.Dodge };
        collection.tutorials = new TutorialData[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var data = ScriptableObject.CreateInstance<TutorialData>();
            data.name = types[i].ToString();
            data.tutorialType = types[i];
            data.title = "TUT_" + types[i] + "_TITLE";
            data.copy = "TUT_" + types[i] + "_BODY";
            collection.tutorials[i] = data;
        }
        collection.OnEnable();
        return collection;
    }

    // A tutorial popup's views: the texts, type and picture SetFromData fills, the confirm fill, panel, fader and video its
    // input and closing update, and the button that closes it.
    static TutorialPopup TutorialPopupViews(TutorialPopup popup)
    {
        popup.title = Make<LocalizedText>("Title", popup.transform);
        popup.body = Make<LocalizedText>("Body", popup.transform);
        popup.type = Make<LocalizedText>("Type", popup.transform);
        popup.image = Make<Image>("Image", popup.transform);
        popup.exitPrompt = Make<TextMeshProUGUI>("ExitPrompt", popup.transform);
        popup.buttonFill = Make<Image>("ButtonFill", popup.transform);
        popup.panel = Make<RectTransform>("Panel", popup.transform).gameObject;
        popup.videoPlayer = popup.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        popup.fader = Make<RectTransform>("Fader", popup.transform).gameObject;
        // The button that closes it, selected as it opens: Return presses it
        popup.exitButton = Button("Exit", popup.transform);
        ((Button)popup.exitButton.button).onClick.AddListener(popup.Close);
        popup.SetStartingSelectedObject(popup.exitButton.button);
        return popup;
    }

    // The pause menu's tutorial panel: the button list it fills from the tutorials (in a scroll view under the Tutorials
    // button), the button it copies for each, the prompts it links to them and the popup it shows the picked one in.
    static TutorialPanel TutorialPanelViews(TutorialPanel panel)
    {
        var tab = Button("TutorialsButton", panel.transform);
        panel.tutorialButtonList = Make<ButtonList>("List", Make<Transform>("Viewport", Make<Transform>("Scroll", tab.transform)));
        panel.tutorialButtonList.listTransform = panel.tutorialButtonList.transform;
        panel.tutorialButton = Button<TutorialButtonFlag>("TutorialButton", panel.transform);
        panel.tutorialButton.gameObject.AddComponent<LocalizedText>();
        panel.tutorialButton.gameObject.SetActive(false);
        panel.exitPromptButton = Button("Exit", panel.transform).button;
        panel.advPromptButton = Button("Next", panel.transform).button;
        panel.skipPromptButton = Button("Skip", panel.transform).button;
        panel.mainPopup = TutorialPopupViews(Window<TutorialPopup>("Popup", panel.transform, false));
        panel.SetStartingSelectedObject(tab.button);
        return panel;
    }

    // The preview beside a list: the picture, name and description of what is selected.
    static UIThumbnailWindow Thumbnail(Transform parent)
    {
        var thumbnail = Make<UIThumbnailWindow>("Thumbnail", parent);
        thumbnail.image = Make<Image>("Image", thumbnail.transform);
        thumbnail.title = Make<TextMeshProUGUI>("Title", thumbnail.transform);
        thumbnail.description = Make<TextMeshProUGUI>("Description", thumbnail.transform);
        return thumbnail;
    }

    // The lists of the menus the Status tab opens: the panel their capsules are spawned in, the display shown when
    // there are none (it holds the selection then) and the preview of the selected one.
    static T CapsuleList<T>(MenuWindow menu) where T : PagedButtonList
    {
        var list = Make<T>("List", menu.transform);
        list._w = menu;
        list.listTransform = list.unlockedPanel = Make<Transform>("Capsules", list.transform);
        list.emptyDisplay = Make<Image>("Empty", list.transform);
        list.emptyDisplay.gameObject.AddComponent<Button>();
        list.nothingHereObject = new GameObject("NothingHere");
        list.nothingHereObject.transform.SetParent(list.transform, false);
        list.allListElements = new System.Collections.Generic.List<Selectable>();
        list.thumbnail = Thumbnail(menu.transform);
        menu.startingSelectedElement = list;
        return list;
    }

    // A capsule of the lists the Status tab opens, a prefab loaded by name: its button and name.
    static T Capsule<T>(string name) where T : ButtonFlag
    {
        var prefab = Engine.NewPrefab(name);
        prefab.AddComponent<RectTransform>();
        var capsule = prefab.AddComponent<T>();
        capsule.button = prefab.AddComponent<Button>();
        capsule.label = Make<TextMeshProUGUI>("Label", prefab.transform);
        return capsule;
    }

    // The stowaway menu's capsule: the button that wears its stowaway, its count, picture, weight and worn mark, its
    // box's animator and its counters (shown, not pressed).
    static PassengerButton PassengerButtonPrefab()
    {
        var capsule = Capsule<PassengerButton>("PassengerButton");
        capsule.button.onClick.AddListener(capsule.Select);
        capsule.label.gameObject.AddComponent<OnlyCompressToText>().text = capsule.label;
        capsule.amountText = Make<TextMeshProUGUI>("Amount", capsule.transform);
        capsule.thumbnail = Make<Image>("Picture", capsule.transform);
        capsule.weight = Make<Image>("Weight", capsule.transform);
        capsule.equipped = Make<Image>("Worn", capsule.transform);
        capsule.noPurchaseHighlight = Make<Image>("Highlight", capsule.transform);
        capsule.defaultColor = Color.white;
        capsule.notSelectableColor = Color.gray;
        capsule.boxAnimator = capsule.gameObject.AddComponent<Animator>();
        capsule.unlockedCounter = Make<Button>("Count", capsule.transform);
        capsule.unlockedCounter.gameObject.AddComponent<CapsuleCounterFlag>().text = Make<TextMeshProUGUI>("Text", capsule.unlockedCounter.transform);
        capsule.lockedCounter = Make<Button>("Locked", capsule.transform);
        capsule.unlockedCounter.interactable = capsule.lockedCounter.interactable = false;
        return capsule;
    }

    // The techniques' menu's capsule: an adaptation's button, its picture and name.
    static TechButton TechButtonPrefab()
    {
        var capsule = Capsule<TechButton>("TechButton");
        capsule.icon = Make<Image>("Picture", capsule.transform);
        return capsule;
    }

    // The pause menu's Status tab: the texts it fills (level, stats, clips, crystals, fork tier, what the stowaways do
    // without a shell), a puppet of the crab, a slot for each stowaway the file wears (Return opens the stowaways' menu
    // for it) and one for each technique slot (Return opens the techniques' menu).
    static StatusPanel StatusPanelViews(StatusPanel status, PauseMenuManager pauseMenu)
    {
        status.PauseMenuManager = pauseMenu;
        // The pause menu closes it: the key that opens the menu doesn't close the tab
        status.preventManualClosing = true;
        status.thumbnail = Thumbnail(status.transform);
        status.lvlText = Make<TextMeshProUGUI>("Level", status.transform);
        status.vitText = Make<TextMeshProUGUI>("VIT", status.transform);
        status.atkText = Make<TextMeshProUGUI>("ATK", status.transform);
        status.resText = Make<TextMeshProUGUI>("RES", status.transform);
        status.defText = Make<TextMeshProUGUI>("DEF", status.transform);
        status.msgText = Make<TextMeshProUGUI>("Message", status.transform);
        status.clipsText = Make<TextMeshProUGUI>("Clips", status.transform);
        status.umamiCrystalText = Make<TextMeshProUGUI>("UmamiCrystals", status.transform);
        status.bloodstarText = Make<TextMeshProUGUI>("Bloodstars", status.transform);
        status.forkUpgradeText = Make<TextMeshProUGUI>("ForkTier", status.transform);
        status.stowawaysInactiveWhileNaked = Make<TextMeshProUGUI>("InactiveWhileNaked", status.transform);
        status.puppetPlayerAnimator = Make<Animator>("Puppet", status.transform);
        status.puppetPlayerAnimator.gameObject.AddComponent<CostumeHelper>();
        status.puppetPlayerView = status.puppetPlayerAnimator.gameObject.AddComponent<PlayerView>();
        status.puppetPlayerView.isPuppet = true;
        status.puppetPlayerView.footstepsRunParticle = Make<ParticleSystem>("FootstepsRun", status.puppetPlayerAnimator.transform);
        Fork(status.puppetPlayerView);

        var passengers = Window<PassengerMenu>("Stowaways", status.transform, false);
        passengers.pauseMenu = pauseMenu;
        passengers.statusPanel = status;
        passengers.buttonList = CapsuleList<PassengerButtonList>(passengers);
        passengers.buttonList.passengerMenu = passengers;
        passengers.thumbnail = passengers.buttonList.thumbnail;
        passengers.buttonList.searchResultsPanel = Make<Transform>("SearchResults", passengers.buttonList.transform);
        passengers.buttonList.searchResultsPanel.gameObject.SetActive(false);
        passengers.buttonList.quickLoadouts = new LoadoutButtonFlag[0];
        passengers.buttonList.mouseTopButton = Button("Top", passengers.transform);
        passengers.counter = Make<StowawayWeightCounter>("Weight", passengers.transform);
        passengers.counter.text = Make<TextMeshProUGUI>("Text", passengers.counter.transform);
        passengers.counter.slots = new Image[GameDataStorage.stowawayWeightMax];
        for (int i = 0; i < passengers.counter.slots.Length; i++)
        {
            passengers.counter.slots[i] = Make<Image>("Slot", passengers.counter.transform);
        }
        passengers.counter.count = new Image[0];
        status.passengerMenu = passengers;

        var techniques = Window<TechMenu>("Techniques", status.transform, false);
        techniques.pauseMenu = pauseMenu;
        techniques.statusPanel = status;
        techniques.buttonList = CapsuleList<TechButtonList>(techniques);
        techniques.buttonList.techMenu = techniques;
        techniques.thumbnail = techniques.buttonList.thumbnail;
        status.techMenu = techniques;

        var file = CrabFile.current;
        status.passengerSlots = new PassengerSlotButtonFlag[file.inventoryData.equippedStowaways.Length];
        for (int i = 0; i < status.passengerSlots.Length; i++)
        {
            int slot = i;
            var flag = status.passengerSlots[i] = Button<PassengerSlotButtonFlag>("Stowaway" + (i + 1), status.transform);
            flag.highlightImage = Make<Image>("Highlight", flag.transform);
            flag.imageFlag = Make<Image>("Picture", flag.transform);
            flag.containerFlag = Make<Image>("Container", flag.transform);
            flag.containerPanelFlag = Make<Image>("Panel", flag.transform);
            ((Button)flag.button).onClick.AddListener(() => passengers.SetSlot(slot));
            ((Button)flag.button).onClick.AddListener(passengers.OpenWithButton);
        }
        status.techSlots = new TechSlotButtonFlag[file.unlocks.umamiSlots.Length];
        for (int i = 0; i < status.techSlots.Length; i++)
        {
            int slot = i;
            var flag = status.techSlots[i] = Button<TechSlotButtonFlag>("Technique" + (i + 1), status.transform);
            flag.imageFlag = Make<Image>("Picture", flag.transform);
            ((Button)flag.button).onClick.AddListener(() => techniques.SetSlot(slot));
            ((Button)flag.button).onClick.AddListener(techniques.OpenWithButton);
        }
        status.SetStartingSelectedObject(status.passengerSlots[0].button);
        return status;
    }

    // The level's GUI: windows, HUD, prompts and the EventSystem with its input module.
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
        // The icon that pulses and the fill that flashes as health comes back (a drink, a respawn)
        gui.HUD.healthBar.icon = Make<Image>("Icon", gui.HUD.healthBar.transform);
        gui.HUD.healthBar.flashFill = Make<Image>("FlashFill", gui.HUD.healthBar.transform);
        gui.HUD.healthBar.flashFill.gameObject.SetActive(false);
        gui.HUD.addedClipsText = Make<TextMeshProUGUI>("AddedClips", gui.HUD.transform);
        gui.HUD.compassTransform = Make<RectTransform>("Compass", gui.HUD.transform);
        gui.HUD.compassRose = Make<RectTransform>("Rose", gui.HUD.compassTransform);
        gui.HUD.compassArrow = Make<RectTransform>("Arrow", gui.HUD.compassTransform);
        // The compass icon that points to the player's corpse, copied from this switched-off one
        gui.HUD.compassCorpseIcon = Make<CompassIcon>("CorpseIcon", gui.HUD.transform);
        gui.HUD.compassCorpseIcon.iconTransform = Make<RectTransform>("Icon", gui.HUD.compassCorpseIcon.transform);
        gui.HUD.compassCorpseIcon.icon = gui.HUD.compassCorpseIcon.iconTransform.gameObject.AddComponent<Image>();
        gui.HUD.compassCorpseIcon.gameObject.SetActive(false);
        gui.HUD.itemNotification = NotificationView("ItemNotification", gui.HUD.transform);
        gui.HUD.tutorialNotification = NotificationView("TutorialNotification", gui.HUD.transform);
        var areaText = Make<AreaTextScript>("AreaTitle", gui.HUD.transform);
        areaText.areaText = Make<LocalizedText>("Text", areaText.transform);
        areaText.areaText.gameObject.SetActive(false);
        var deathTimer = Make<DeathTimerController>("DeathTimer", gui.gameplayCanvas.transform);
        deathTimer.canvas = deathTimer.gameObject.AddComponent<Canvas>();
        deathTimer.parent = Make<RectTransform>("Timer", deathTimer.transform).gameObject;
        deathTimer.timerText = Make<TextMeshProUGUI>("Text", deathTimer.parent.transform);
        gui.glideMeter = Make<Image>("GlideMeterFill", gui.gameplayCanvas.transform);
        gui.tutorialPopup = TutorialPopupViews(Window<TutorialPopup>("TutorialPopup", gui.gameplayCanvas.transform, false));
        if (tutorials == null)
        {
            tutorials = Tutorials();
        }
        gui.tutorialPopup.tutorials = tutorials;
        gui.pauseMenu = Window<PauseMenuManager>("PauseMenu", gui.gameplayCanvas.transform, false);
        gui.pauseMenu.gameObject.AddComponent<CanvasGroup>();
        gui.pauseMenu.pauseWhileOpen = true;
        gui.pauseMenu.saveFileThumbnail = SaveThumbnail(gui.pauseMenu.transform);
        var status = StatusPanelViews(Window<StatusPanel>("Status", gui.pauseMenu.transform, false), gui.pauseMenu);
        gui.pauseMenu.options = Window<OptionsMenu>("Options", gui.pauseMenu.transform);
        OptionRows(gui.pauseMenu.options);
        gui.pauseMenu.tutorialPanel = TutorialPanelViews(Window<TutorialPanel>("Tutorials", gui.pauseMenu.transform, false));
        gui.pauseMenu.debugPanel = Window<DebugPanel>("Debug", gui.pauseMenu.transform, false);
        gui.pauseMenu.testGymPanel = Window<TestGymPanel>("TestGym", gui.pauseMenu.transform, false);
        // Its tabs (Status first), switched with the key table's tab keys; the debug and test gym panels join them only
        // through the menu's AddDebugPanel/AddGymPanel, its Update hides them unless the debug key is held
        gui.pauseMenu.tabs = new System.Collections.Generic.List<MenuWindow> { status, gui.pauseMenu.options, gui.pauseMenu.tutorialPanel };
        gui.pauseMenu.tabLeftAction = "TabLeft";
        gui.pauseMenu.tabRightAction = "TabRight";
        // It opens on the Status tab's first stowaway slot, with the Resume button above it
        var resume = Button("Resume", gui.pauseMenu.transform);
        ((Button)resume.button).onClick.AddListener(gui.pauseMenu.Close);
        var firstSlot = status.passengerSlots[0].button;
        resume.button.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = firstSlot };
        firstSlot.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = resume.button };
        gui.pauseMenu.SetStartingSelectedObject(firstSlot);
        gui.contextPrompt = Make<ContextPrompt>("ContextPrompt", gui.promptCanvas.transform);
        gui.contextPrompt.prompt = Make<LocalizedText>("Prompt", gui.contextPrompt.transform);
        gui.contextPrompt.button = Make<LocalizedText>("Button", gui.contextPrompt.transform);
        gui.subtitleText = Make<TextMeshProUGUI>("Subtitles", gui.gameplayCanvas.transform);
        gui.videoPlayer = gui.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        gui.videoTexture = Make<RawImage>("Video", gui.gameplayCanvas.transform);
        gui.glideMeterObject = Make<RectTransform>("GlideMeter", gui.gameplayCanvas.transform);
        // The dialogue box, which picking up a shell waits out
        var dialogue = Make<DialogueManager>("DialogueManager", gui.gameplayCanvas.transform);
        dialogue.textBox = Make<LocalizedText>("TextBox", dialogue.transform);
        dialogue.textBox.gameObject.SetActive(false);
        // The moon snail shell's menu, opened by a rest: its teleport panel and a button to start on
        gui.MSSMenuManager = Window<MSSMenuManager>("MSSMenu", gui.gameplayCanvas.transform, false);
        gui.MSSMenuManager.teleportPanel = Window<TeleportPanel>("Teleport", gui.MSSMenuManager.transform, false);
        gui.MSSMenuManager.teleportButton = Button("Teleport", gui.MSSMenuManager.transform).gameObject;
        gui.MSSMenuManager.SetStartingSelectedObject(gui.MSSMenuManager.teleportButton.GetComponent<Button>());

        return gui;
    }

    static void Build()
    {
        Make<OptionsManager>("OptionsManager");
        Make<ControlsManager>("ControlsManager");
        var events = Make<EventManager>("EventManager");
        var passengers = Make<PassengerManager>("PassengerManager");
        Make<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
        // The GUI the game manager reads; switched off here, where there is no player and no pause menu
        Make<GUIManager>("GUIManager").enabled = false;

        var noClip = Engine.NewPrefab("NoClipCam");
        noClip.SetActive(false);
        // Its orbit round the point it follows, turned by its Y rotation that it looks along, and the texts of its modes
        var orbit = noClip.AddComponent<NoClipOrbitCam>();
        orbit.cameraYRot = Make<Transform>("YRot", noClip.transform);
        var noClipHUD = noClip.AddComponent<NoClipHUD>();
        noClipHUD.holdingKrilText = Make<TextMeshProUGUI>("HoldingKril", noClip.transform);
        noClipHUD.krilOnText = Make<TextMeshProUGUI>("KrilOn", noClip.transform);
        noClipHUD.krilOffText = Make<TextMeshProUGUI>("KrilOff", noClip.transform);
        var noClipCam = noClip.AddComponent<NoClipCam>();
        noClipCam.lookTransform = orbit.cameraYRot;
        noClipCam.cam = noClip.AddComponent<Cinemachine.CinemachineVirtualCamera>();
        noClip.AddComponent<Cinemachine.CinemachinePOV>();

        var gm = new GameObject("GameManager");
        gm.SetActive(false);
        var manager = gm.AddComponent<GameManager>();
        manager._events = events;
        manager._pm = passengers;
        manager.noClipCamObj = noClip;
        manager.playerPrefab = PlayerPrefab();
        manager.mssCollection = ScriptableObject.CreateInstance<MSSCollection>();
        // A new title: the first level loads its tutorials anew
        tutorials = null;
        // The item master list the inventory reads its items from, with its data file (a level's data fills it), the
        // sparkle every item in a level shows (a blank placeholder) and the capsules of the stowaways' and techniques'
        // menus
        ScriptableObject.CreateInstance<InventoryMasterList>()._inventoryList = new System.Collections.Generic.List<CollectableItemData>();
        ScriptableObject.CreateInstance<ItemPrefabs>().GenericParticles = Engine.NewPrefab("ItemSparkle");
        Engine.AddResource("Singletons/inventory_items", new TextAsset("{}"));
        Engine.AddResource("UI/PassengerButton", PassengerButtonPrefab());
        Engine.AddResource("UI/TechButton", TechButtonPrefab());
        // The ghost the moon snail shell's menu puts on its teleport panel
        Engine.AddResource("UI/MSSMenuGhost", Engine.NewPrefab("MSSMenuGhost").AddComponent<MenuGhost>());
        // The material a corpse is drawn with (a blank placeholder)
        Engine.AddResource("Materials/_2D/SpriteDefault", new Material(Shader.Find("Standard")));
        var warning = Window<MenuWindow>("SaveFailedWarning", gm.transform, false);
        Make<TextMeshProUGUI>("Text", warning.transform);
        manager.saveFailedWarningWindow = warning;
        gm.AddComponent<CheckpointController>();
        var references = gm.AddComponent<UIReferences>();
        references.blackImage = Make<Image>("Black", gm.transform);
        references.saveIndicatorController = Make<SaveIndicatorController>("SaveIndicator", gm.transform);
        // The god mode label, hidden until the debug mode shows it
        var godmode = Make<CanvasGroup>("GodmodeText", gm.transform);
        godmode.alpha = 0f;
        references.godmodeText = godmode.gameObject;
        gm.AddComponent<NoClip>();
        gm.AddComponent<GlobalAnimatorController>();
        // The music the game manager pauses with the game and whose fight music a respawn ends
        Make<SoundtrackManager>("SoundtrackManager", gm.transform);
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
        start.optionsWindow = Window<OptionsMenu>("Options", canvas, false);
        OptionRows(start.optionsWindow);
        start.presetWindow = Window<MenuWindow>("Presets", canvas, false);
        start.saveFileWindow = start.savemenu = Window<SaveMenu>("SaveMenu", canvas, false);
        start.continueButton = Button("Continue", splash.startButtons.transform);
        ((Button)start.continueButton.button).onClick.AddListener(start.LoadLastUsedSlot);
        var options = Button("Options", splash.startButtons.transform);
        ((Button)options.button).onClick.AddListener(start.OptionsButton);
        ((Button)options.button).onClick.AddListener(start.optionsWindow.OpenWithButton);
        var quit = Button("Quit", splash.startButtons.transform);
        ((Button)quit.button).onClick.AddListener(start.QuitButton);
        start.presetCrabFiles = new CrabFile[0];
        start.overridePresetName = new string[0];
    }

    static void BuildFirstLevel()
    {
        var level = Make<Level>("Level");
        level.levelName = FirstLevel;
        // The level's manager: its sections, and the level a corpse is left in
        var levelManager = new GameObject("LevelManager");
        levelManager.SetActive(false);
        levelManager.AddComponent<LevelManager>().level = level;
        levelManager.SetActive(true);
        Make<BoxCollider>("Ground").size = new Vector3(200f, 1f, 200f);
        var camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 4f, -8f);
        camera.gameObject.AddComponent<AmplifyColorBase>();
        var controller = camera.gameObject.AddComponent<CameraController>();
        controller.settings = ScriptableObject.CreateInstance<CameraSettings>();
        controller.settings.maxZoom = 5f;
        controller.settings.trackingVerticalOffset = 1f;
        controller.settings.BaseYawGain = 90f;
        Make<PlayerSpawnPoint>("PlayerSpawnPoint").transform.position = new Vector3(0f, 1f, 0f);
        Make<BossFightManager>("BossFightManager");
        Make<LevelDirector>("LevelDirector");
        Make<SkillWorldManager>("SkillWorldManager");
        Make<ZoneManager>("ZoneManager");
        var entities = Make<Transform>("Entities", Make<Transform>("World"));
        Make<Transform>("FaceCrabbing", Make<Transform>("Onesies", entities));
        BuildGUI();
    }
}
