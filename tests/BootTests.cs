using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // core services, boot, audio, demo mode, developer tools, achievements and Steam.
    public class BootTests : LoopTest
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this constructor clears the
        /// statics that an earlier test in the same process left behind before every test.
        /// </summary>
        public BootTests() => ClearSingletons();

        /// <summary>
        /// Resets every static the boot code reads or sets, including plain flags such as
        /// Player.isControllable and AchievementManager.noDevToolsUsed back to their starting
        /// values. A test that asserts on one of these flags would otherwise see whatever the
        /// previous test left. It is also called in the middle of a test after Engine.Reset, to
        /// mimic a fresh process.
        /// </summary>
        internal static void ClearSingletons()
        {
            GameManager.instance = null; EventManager.instance = null; OptionsManager.instance = null; GUIManager.instance = null;
            LoadingScreen.instance = null; StartScreen.instance = null; Loader.instance = null; Loader.hasLoaded = false;
            Player.instance = null; Player.isControllable = true; UIReferences.instance = null; DemoManager.instance = null;
            AudioManager.bussesInitialized = false; AudioManager.currentMusicName = ""; AudioManager.effectsBlocked = false;
            UserSettings._current = null; Cutscene.menuSetting = 0; LoadScene.numOfScenesCurrentlyLoading = 0;
            AchievementManager.noDevToolsUsed = true; AchievementManager.hasSpeedIniniteLevel = true; SteamSettings.initialized = false;
        }

        // The title scene's core objects, as TitleScene builds them: the managers the GameManager wakes beside.
        static GameManager NewGameManager()
        {
            // Demo mode starts off, so ToggleDemoMode's first call turns it on and the save paths
            // begin in their normal folder.
            new GameObject("OptionsManager").AddComponent<OptionsManager>().demoModeEnabled = false;
            new GameObject("ControlsManager").AddComponent<ControlsManager>();
            new GameObject("GUIManager").AddComponent<GUIManager>();
            var go = new GameObject("GameManager");
            // The GameManager's object stays inactive while its fields are wired. Awake runs only
            // when the object is activated, so it already sees _events, _pm and noClipCamObj in
            // place.
            go.SetActive(false);
            var gm = go.AddComponent<GameManager>();
            gm._events = new GameObject("EventManager").AddComponent<EventManager>();
            gm._pm = new GameObject("PassengerManager").AddComponent<PassengerManager>();
            gm.noClipCamObj = Engine.NewPrefab("NoClipCam");
            // The no-clip prefab is deactivated before NoClipCam is added, so that component does
            // not wake on the prefab itself.
            gm.noClipCamObj.SetActive(false);
            gm.noClipCamObj.AddComponent<NoClipCam>();
            go.AddComponent<UIReferences>().godmodeText = new GameObject("GodmodeText");
            go.SetActive(true);
            // The crab file is assigned after activation, so later calls use this file whatever
            // the wake step stored.
            gm.activeCrabfile = ScriptableObject.CreateInstance<CrabFile>();
            return gm;
        }

        /// <summary>
        /// Registers the title scene, loads it as build index 0, and runs three frames so its
        /// objects wake and start before the test presses anything.
        /// </summary>
        static void Title()
        {
            TitleScene.Register();
            SceneManager.LoadScene(0);
            Engine.Run(3);
        }

        /// <summary>
        /// Collects only the message text of everything logged after the call, so tests can search
        /// it for exceptions or the Steam failure.
        /// </summary>
        static List<string> Logs()
        {
            var logs = new List<string>();
            Application.logMessageReceived += (m, s, t) => logs.Add(m);
            return logs;
        }

        // ---- core services ----

        [Fact]
        public void GameManager_wakes_as_the_one_persistent_singleton_with_its_services()
        {
            // Two frames let Awake and Start run on every manager.
            var gm = NewGameManager();
            Engine.Run(2);

            Assert.Same(gm, GameManager.instance);
            Assert.Same(gm._events, GameManager.events);
            Assert.NotNull(gm.activeNoClipCam);
            Assert.Equal("/Saves/DemoModeSaves", GameManager.savePaths[2]);
            Assert.NotNull(gm.GetComponent<AudioManager>());
            // Moved into the DontDestroyOnLoad scene, so it survives scene loads.
            Assert.Equal("DontDestroyOnLoad", gm.gameObject.scene.name);

            var second = new GameObject("GameManager 2").AddComponent<GameManager>();
            Engine.Run(2);
            // Unity's overloaded == reports a destroyed object as null even though the C#
            // reference remains. The second copy destroys itself and leaves the first as instance.
            Assert.True(second == null);
            Assert.Same(gm, GameManager.instance);
        }

        [Fact]
        public void SlowMo_slows_time_and_restores_it_after_its_realtime()
        {
            var gm = NewGameManager();
            Engine.Run(2);

            // SlowMo(0.25f, 0.5f) sets a time scale of 0.25 for half a second of real time.
            // Because that time is unscaled, the slow scale does not stretch it. The asserts need
            // the engine's frame step to put those 0.5 s after the 10th frame and at or before the
            // 50th.
            gm.SlowMo(0.25f, 0.5f);
            Engine.Run(10);
            Assert.Equal(0.25f, Time.timeScale);
            Engine.Run(40);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void SlowMo_is_refused_while_the_time_manager_locks_the_time_scale()
        {
            var gm = NewGameManager();
            // The lock is set before SlowMo, and no frames run in between. A null slowMoRoutine
            // shows that no coroutine was started.
            gm.timeManager = gm.gameObject.AddComponent<TimeManager>();
            gm.timeManager.LockTimeScale = true;

            gm.SlowMo(0.25f, 0.5f);
            Engine.Run(2);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(gm.slowMoRoutine);
        }

        [Fact]
        public void PauseGame_stops_time_and_resumes_it()
        {
            var gm = NewGameManager();
            Engine.Run(2);

            gm.PauseGame(true);
            Assert.True(gm.IsPaused());
            Assert.Equal(0f, Time.timeScale);
            // Pausing also freezes the visual updater, not only the time scale.
            Assert.True(VisualUpdater.visualFrozen);

            gm.PauseGame(false);
            Assert.False(gm.IsPaused());
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PauseGame_is_ignored_while_the_player_respawns()
        {
            var gm = NewGameManager();
            // No frames run here, so the respawn flag alone blocks the pause.
            gm.respawning = true;

            gm.PauseGame(true);
            Assert.False(gm.IsPaused());
        }

        [Fact]
        public void Rumble_ends_when_its_time_runs_out()
        {
            var gm = NewGameManager();
            // Two rumbles with different times: after 20 frames only one entry is left, and after
            // 80 frames none remain.
            gm.AddRumble(0.8f, 0.2f);
            gm.AddRumble(0.3f, 1f);
            Engine.Run(20);
            Assert.Single(gm.rumbleList);
            Engine.Run(60);
            Assert.Empty(gm.rumbleList);
        }

        [Fact]
        public void EventManager_cutscene_start_ends_the_managers_slow_mo()
        {
            var gm = NewGameManager();
            Engine.Run(2);
            gm.SetSlowMo(0.3f);
            // A five-second rumble cannot expire on its own in this test, so only the cutscene
            // start can empty the list.
            gm.AddRumble(1f, 5f);

            // The trigger is called directly with no frames run, so every effect asserted below
            // happens synchronously inside it.
            GameManager.events.TriggerCutsceneStarted(null);

            Assert.True(gm.inCutscene);
            Assert.False(gm.slowMoActive);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(gm.rumbleList);

            GameManager.events.TriggerCutsceneEnded(null);
            Assert.False(gm.inCutscene);
        }

        [Fact]
        public void EventManager_passes_hits_to_subscribers_and_a_second_copy_destroys_itself()
        {
            // An EventManager with no GameManager, so it becomes the instance on its own.
            var events = new GameObject("EventManager").AddComponent<EventManager>();
            var hits = new List<HitEvent>();
            events.OnEntityHit += hits.Add;
            var hit = new HitEvent();

            events.TriggerEntityHit(hit);
            // The subscriber receives the same HitEvent object, not a copy.
            Assert.Same(hit, Assert.Single(hits));

            var second = new GameObject("EventManager 2").AddComponent<EventManager>();
            Engine.Run(1);
            Assert.True(second == null);
            Assert.Same(events, EventManager.instance);
        }

        // ---- boot ----

        [Fact]
        public void Title_starts_a_new_game_in_the_first_level_on_Return_then_New_Game()
        {
            Title();
            var buttons = StartScreen.instance.startWindow;
            // The button window stays hidden until the first Return.
            Assert.False(buttons.gameObject.activeSelf);

            Engine.PressKey(KeyCode.Return);
            Engine.Run(10);
            Assert.True(buttons.gameObject.activeSelf);

            // The second Return chooses the window's default button, New Game. The 240 frames
            // cover the loading screen and the scene load.
            Engine.PressKey(KeyCode.Return);
            Engine.Run(240);
            Assert.Equal(TitleScene.FirstLevel, SceneManager.GetActiveScene().name);
            Assert.True(Loader.hasLoaded);
            Assert.True(Player.instance != null);
            var file = CrabFile.current;
            // A new game's crab file has every section created, an empty wallet, and progress
            // stamped with the file's current VERSION.
            Assert.NotNull(file.unlocks);
            Assert.NotNull(file.storeData);
            Assert.NotNull(file.locationData.analytics);
            Assert.Equal(0, file.inventoryData.wallet.clips);
            Assert.False(file.progressData[ProgressData.ShallowsProgress.EnteredShallows].unlocked);
            Assert.Equal(file.VERSION, file.progressData.version);
        }

        // in a new game the crab walks into the level's save zone, which saves the zone's world point as the place to
        // come back to; after a restart, Continue on the title loads that save and the crab comes back at the point.
        [Fact]
        public void Continue_brings_the_crab_back_to_where_a_save_zone_saved_it()
        {
            // The save folder is noted here so the simulated restart below can point the engine
            // back at the same data.
            var dataPath = Engine.PersistentDataPath;
            MenuTests.NewGame();
            // The level's save zone, its threshold world point and the managers they read, as a scene holds them
            new GameObject("AreaManager").AddComponent<AreaManager>();
            WorldData._worldData = ScriptableObject.CreateInstance<WorldData>();
            var levelGo = new GameObject("LevelManager");
            // Each object is built inactive and wired before activation, so its wake sees its
            // references.
            levelGo.SetActive(false);
            var level = levelGo.AddComponent<LevelManager>();
            level.level = levelGo.AddComponent<Level>();
            level.level.levelName = "_Tutorial";
            level.customSpawnPoints = new Transform[2];
            levelGo.SetActive(true);
            var gate = new GameObject("ThresholdGate").AddComponent<LoadingZone>();
            gate.worldPointPosition = new Vector3(3f, 1.5f, 20f);
            var pointGo = new GameObject("ThresholdPoint");
            pointGo.SetActive(false);
            // The world point sits exactly at the gate's worldPointPosition, at (3, 1.5, 20), well
            // away from the save zone at (0, 1, 5).
            pointGo.transform.position = new Vector3(3f, 1.5f, 20f);
            var point = pointGo.AddComponent<WorldPoint>();
            point.loadingGate = gate;
            pointGo.SetActive(true);
            WorldData._worldData.globalWorldPoints.Add(point);
            var checkpointsGo = new GameObject("ShallowsCheckpoints");
            checkpointsGo.SetActive(false);
            var checkpoints = checkpointsGo.AddComponent<ShallowsCheckpoints>();
            checkpoints.levelManager = level;
            checkpoints.thresholdWorldPoint = checkpoints.shallowsWorldPoint = point;
            checkpoints.thresholdGate = checkpoints.shallowsGate = gate;
            checkpointsGo.SetActive(true);
            var zone = new GameObject("SaveZone");
            zone.transform.position = new Vector3(0f, 1f, 5f);
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // An 8 × 4 × 2 trigger box centred 5 units ahead, which the crab crosses while W is
            // held for 90 frames.
            box.size = new Vector3(8f, 4f, 2f);
            zone.AddComponent<SaveTriggerZone>().isThresholdTrigger = true;

            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(90);
            Engine.HoldKey(KeyCode.W, false);
            Assert.True(SaveDataMgr.SlotExists(0));

            Engine.Reset();
            ClearSingletons();
            WorldData._worldData = null;
            // Restored after Reset, so the second boot reads the save just written.
            Engine.PersistentDataPath = dataPath;
            Title();
            Engine.PressKey(KeyCode.Return);
            Engine.Run(10);
            // Down from the default button selects Continue.
            Engine.PressKey(KeyCode.DownArrow);
            Engine.Run(2);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(240);

            Assert.Equal(TitleScene.FirstLevel, SceneManager.GetActiveScene().name);
            // Saved by the new game, then by the zone
            Assert.Equal(2, CrabFile.current.locationData.analytics.timesSaved);
            // Precision 1 compares to one decimal place. x = 3 and z = 20 are the world point's
            // coordinates, not the zone's, which shows the save stored the point.
            Assert.Equal(3f, Player.instance.transform.position.x, 1);
            Assert.Equal(20f, Player.instance.transform.position.z, 1);
        }

        [Fact]
        public void Continue_without_a_save_stays_on_the_title_and_is_hidden()
        {
            Title();
            // With no save slot, the Continue button starts hidden.
            Assert.False(StartScreen.instance.continueButton.gameObject.activeSelf);

            // Calls the button's method directly, since the hidden button cannot be pressed. After
            // 120 frames, the title is still active and nothing has loaded.
            StartScreen.instance.LoadLastUsedSlot();
            Engine.Run(120);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.False(Loader.hasLoaded);
        }

        [Fact]
        public void LoadingScreen_runs_its_processes_then_the_callback_and_hides()
        {
            var loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
            loading.canvas = loading.gameObject.AddComponent<Canvas>();
            loading.anim = new GameObject("Anim").AddComponent<Animator>();
            loading.loadingText = new GameObject("Text").AddComponent<LocalizedText>();
            loading.textOpacityCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            var steps = new List<string>();
            // A local iterator's body runs only when it is first advanced, so "process" is added
            // only once the loading screen starts stepping it.
            IEnumerator<object> Process() { steps.Add("process"); yield return null; }

            loading.Load(false, () => steps.Add("after"), new System.Collections.IEnumerator[] { Process() }, 0f);
            Engine.Run(30);
            // After 30 frames, the screen is still showing and neither the process nor the
            // callback has run.
            Assert.Empty(steps);
            Assert.True(loading.anim.GetCurrentAnimatorStateInfo(0).IsName("Show"));
            Engine.Run(60);
            // Order matters: the processes finish before the callback, and only then does the
            // screen hide and stop blocking audio.
            Assert.Equal(new[] { "process", "after" }, steps);
            Assert.True(loading.anim.GetCurrentAnimatorStateInfo(0).IsName("Hide"));
            Assert.False(loading.blockingAudio);
        }

        // ---- audio ----

        // The first start writes the settings file and wakes at the default volumes; a later start wakes at the saved ones.
        [Fact]
        public void AudioManager_sets_the_VCA_volumes_from_the_settings_when_the_game_wakes()
        {
            // First start: there is no settings file yet, so waking writes one and uses the
            // default volume of 0.66.
            NewGameManager();
            Assert.True(System.IO.File.Exists(UserSettings.MAINPATH));
            Assert.Equal(0.66f, AudioManager.musicVol);

            // Only the music slider is changed and saved. ClearSingletons drops the cached
            // UserSettings, so the next wake rereads the file: music comes back as 0.25 while the
            // effects and master volumes stay at the default.
            UserSettings.SetSlider("MusicVolume", 0.25f);
            Engine.Reset();
            ClearSingletons();
            NewGameManager();

            Assert.Equal(0.25f, AudioManager.musicVol);
            Assert.Equal(0.66f, AudioManager.sfxVol);
            Assert.Equal(0.66f, AudioManager.masterVol);
        }

        [Fact]
        public void StartAreaMusic_replaces_the_playing_track_and_keeps_the_same_one()
        {
            AudioManager.StartAreaMusic("Music/Shallows");
            var first = AudioManager.musicInstance;
            AudioManager.StartAreaMusic("Music/Shallows");
            // Asking for the track already playing keeps the same FMOD instance; the handles
            // match.
            Assert.Equal(first.handle, AudioManager.musicInstance.handle);

            AudioManager.StartAreaMusic("Music/Grove");
            first.getPlaybackState(out var oldState);
            AudioManager.musicInstance.getPlaybackState(out var newState);
            // Switching tracks stops the old instance and starts the new one.
            Assert.NotEqual(PLAYBACK_STATE.PLAYING, oldState);
            Assert.Equal(PLAYBACK_STATE.PLAYING, newState);
            Assert.Equal("Music/Grove", AudioManager.currentMusicName);
            // ClearSingletons resets currentMusicName but not musicInstance, so the track is
            // stopped here and does not carry into other tests.
            AudioManager.StopAllMusic();
        }

        [Fact]
        public void PlayOneShot_is_silent_while_effects_are_halted_unless_forced()
        {
            // Counts live instances of the event that AudioManager resolves the path to.
            int Playing(string path)
            {
                RuntimeManager.GetEventDescription(AudioManager.GetEventPath(path)).getInstanceList(out var list);
                return list.Length;
            }
            AudioManager.HaltEffects(true);
            AudioManager.PlayOneShot("SFX/HaltedHit");
            Assert.Equal(0, Playing("SFX/HaltedHit"));
            // The third argument forces the sound through the halt.
            AudioManager.PlayOneShot("SFX/HaltedHit", (GameObject)null, true);
            Assert.Equal(1, Playing("SFX/HaltedHit"));
            // The halt is static, so it is lifted before the test ends.
            AudioManager.HaltEffects(false);
        }

        [Fact]
        public void BGFadeOut_fades_the_music_out_while_the_player_is_inside()
        {
            AudioManager.StartAreaMusic("Music/Cave");
            var zone = new GameObject("FadeZone");
            zone.AddComponent<BoxCollider>().isTrigger = true;
            var fade = zone.AddComponent<BGFadeOut>();
            fade.parameter = "Fade";
            // The fade zone and the crab are both at the origin, so the crab starts inside the
            // trigger. The kinematic Rigidbody gives the pair a body, which Unity needs before
            // trigger events fire.
            var crab = new GameObject("Crab") { tag = "Player" };
            crab.AddComponent<SphereCollider>();
            crab.AddComponent<Rigidbody>().isKinematic = true;

            Engine.Run(3);
            AudioManager.musicInstance.getParameterByName("Fade", out float inside);
            Assert.Equal(1f, inside);

            // Moving 50 units away leaves the zone; the Fade parameter drops back to 0.
            crab.transform.position = new Vector3(50f, 0f, 0f);
            Engine.Run(3);
            AudioManager.musicInstance.getParameterByName("Fade", out float outside);
            Assert.Equal(0f, outside);
            AudioManager.StopAllMusic();
        }

        // ---- demo mode ----

        [Fact]
        public void ToggleDemoMode_switches_demo_mode_and_its_save_folder()
        {
            var gm = NewGameManager();

            gm.ToggleDemoMode();
            Assert.True(OptionsManager.instance.demoModeEnabled);
            // The toggle is also stored in PlayerPrefs, and the crab file's save folder moves to
            // DemoModeSaves.
            Assert.Equal(1, PlayerPrefs.GetInt("DemoMode"));
            Assert.EndsWith("DemoModeSaves", gm.activeCrabfile.savePathExtra);
            Assert.True(BroomStrokes.enabled);

            gm.ToggleDemoMode();
            Assert.False(OptionsManager.instance.demoModeEnabled);
            // Toggling back restores the normal save folder.
            Assert.Equal("Assets/Resources/SaveData", gm.activeCrabfile.savePathExtra);
        }

        [Fact]
        public void DestroyIfDemoMode_removes_the_demo_hidden_objects_in_demo_mode()
        {
            new GameObject("OptionsManager").AddComponent<OptionsManager>().demoModeEnabled = true;
            var hidden = new GameObject("FullGameOnly");
            var kept = new GameObject("DemoOnly");
            var go = new GameObject("DemoSwitch");
            go.SetActive(false);
            var d = go.AddComponent<DestroyIfDemoMode>();
            // In demo mode, objects in the first list are destroyed and objects in the second are
            // left alone.
            d.destroyIfDemoMode = new List<GameObject> { hidden };
            d.destroyIfNotDemoMode = new List<GameObject> { kept };
            go.SetActive(true);
            Engine.Run(1);

            Assert.True(hidden == null);
            Assert.True(kept != null);
        }

        [Fact]
        public void DestroyIfDemoMode_only_disables_the_demo_objects_outside_demo_mode_when_asked()
        {
            new GameObject("OptionsManager").AddComponent<OptionsManager>().demoModeEnabled = false;
            var demoOnly = new GameObject("DemoOnly");
            var go = new GameObject("DemoSwitch");
            go.SetActive(false);
            var d = go.AddComponent<DestroyIfDemoMode>();
            d.destroyIfDemoMode = new List<GameObject>();
            // A null entry sits in the list beside the live object, and the test still expects the
            // live object disabled.
            d.destroyIfNotDemoMode = new List<GameObject> { demoOnly, null };
            // With this flag set, the out-of-demo objects are deactivated rather than destroyed.
            d.heyWhatIfInsteadOfDestroyWeJustDisable = true;
            go.SetActive(true);
            Engine.Run(1);

            Assert.True(demoOnly != null);
            Assert.False(demoOnly.activeSelf);
        }

        [Fact]
        public void EndDemo_locks_the_player_and_quits_two_seconds_later()
        {
            NewGameManager();
            var demo = new GameObject("DemoManager").AddComponent<DemoManager>();
            Engine.Run(2);

            demo.EndDemo();
            // The player is locked at once, but quitting waits: it has to fall after the 60th
            // frame and by the 130th.
            Engine.Run(60);
            Assert.False(Player.isControllable);
            Assert.False(Engine.QuitRequested);
            Engine.Run(70);
            Assert.True(Engine.QuitRequested);
        }

        // ---- developer tools ----

        // in a new game, F1 toggles god mode a second later, through to the god mode label the start's UI holds.
        [Fact]
        public void F1_toggles_god_mode_a_second_later_and_tells_the_listeners()
        {
            MenuTests.NewGame();
            var gm = GameManager.instance;
            var told = new List<bool>();
            gm._events.OnGodmodeToggle += told.Add;
            var logs = Logs();
            Engine.Run(2);

            Engine.PressKey(KeyCode.F1);
            // After 30 frames the crab file already records god mode, but the manager does not
            // report it yet.
            Engine.Run(30);
            Assert.True(gm.activeCrabfile.isInGodmode);
            Assert.False(gm.IsGodMode());
            Engine.Run(40);
            // By 70 frames god mode is active, the listeners have been told exactly once with
            // true, and nothing logged an exception.
            Assert.True(gm.IsGodMode());
            Assert.Equal(new[] { true }, told);
            Assert.DoesNotContain(logs, l => l.Contains("Exception"));
        }

        // in a new game F2 turns noclip on: W flies the crab and the noclip camera through a wall; a Space pressed
        // meanwhile doesn't launch the crab once F2 turns noclip off, back on its feet where it flew to.
        [Fact]
        public void F2_noclip_flies_the_crab_through_a_wall_and_leaves_it_standing_when_turned_off()
        {
            var player = MenuTests.NewGame();
            // A 10 × 6 × 0.5 wall placed 2 units ahead of and 2 units above the crab, so walking
            // forward would hit it.
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(10f, 6f, 0.5f);
            wall.transform.position = player.transform.position + new Vector3(0f, 2f, 2f);
            Engine.PressKey(KeyCode.F2);
            Engine.Run(2);
            Assert.True(player.isNoClipMode);
            Transform noClipCam = GameManager.instance.activeNoClipCam.transform;
            Vector3 at = player.transform.position;

            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(60);
            Engine.HoldKey(KeyCode.W, false);
            // Passing 5 units beyond the start means the crab and the camera both went through the
            // wall.
            Assert.True(player.transform.position.z > at.z + 5f, $"crab at {player.transform.position}");
            Assert.True(noClipCam.position.z > at.z + 5f, $"noclip camera at {noClipCam.position}");
            // Space is pressed while noclip is still on; turning noclip off must not turn it into
            // a jump.
            Engine.PressKey(KeyCode.Space);
            Engine.Run(2);
            Engine.PressKey(KeyCode.F2);
            Engine.Run(30);
            Assert.False(player.isNoClipMode);
            Assert.False(player.rb.isKinematic);
            // After noclip ends, the body is dynamic again and the crab stands at its starting
            // height, on the ground.
            Assert.Equal(at.y, player.transform.position.y, 1);
            Assert.True(player.onGround);
        }

        [Fact]
        public void ToggleGodmode_is_ignored_while_a_furniture_effect_runs()
        {
            var gm = NewGameManager();
            // While a furniture effect runs, the toggle is refused. Seventy frames is long enough
            // for F1's delayed god mode to have taken effect.
            gm.furnitureEffect = true;
            gm.ToggleGodmode();
            Engine.Run(70);
            Assert.False(gm.activeCrabfile.isInGodmode);
            Assert.False(gm.IsGodMode());
        }

        // ---- achievements and Steam ----

        [Fact]
        public void GameManager_starts_without_Steam_when_SteamAPI_fails()
        {
            // Steam is not available here, so initialisation fails, logs the SteamAPI_Init
            // message, and leaves no Steam manager.
            var logs = Logs();
            var gm = NewGameManager();
            Engine.Run(2);

            Assert.Null(gm.steamManager);
            Assert.False(SteamSettings.initialized);
            Assert.Contains(logs, l => l.Contains("SteamAPI_Init() failed"));
        }

        [Fact]
        public void SetDebug_turns_dev_mode_on_and_breaks_the_no_dev_tools_achievements()
        {
            var gm = NewGameManager();
            // Debug mode switches saves to DevModeSaves and clears both no-dev-tools achievement
            // flags.
            gm.SetDebug(true);

            Assert.True(gm.activeCrabfile.debugModeOn);
            Assert.True(gm.devConsoleVisible);
            Assert.EndsWith("DevModeSaves", gm.activeCrabfile.savePathExtra);
            Assert.False(AchievementManager.noDevToolsUsed);
            Assert.False(AchievementManager.hasSpeedIniniteLevel);
        }

        [Fact]
        public void SetDebug_is_refused_once_the_run_has_started_its_clock()
        {
            var gm = NewGameManager();
            // Any time on the run clock blocks debug mode, so neither the crab file nor the
            // achievement flags change.
            gm.activeCrabfile.timeInRun = 12f;
            gm.SetDebug(true);

            Assert.False(gm.activeCrabfile.debugModeOn);
            Assert.True(AchievementManager.noDevToolsUsed);
        }
    }
}
