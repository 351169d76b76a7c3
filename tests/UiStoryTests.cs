/*
 * Tests story and interface behaviour: cutscene triggers and timelines, dialogue and its saved
 * reading history, NPC talking and looking, the HUD's health bar, notifications and context
 * prompt, button lists, tutorial zones and the swarmite floor tilt. The constructor empties static
 * instances, static events and shared registries, so no test starts with another's leftovers.
 * Builder helpers assemble the player, dialogue, GUI and NPCs, keeping objects inactive while
 * their references are wired. Tests then run frames and press or hold keys through the engine, and
 * assert on text, active objects, time scale and saved progress. Some build a whole game through
 * MenuTests.NewGame and clear it with MenuTests.ClearSingletons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // A cutscene's timeline asset of half a second.
    public class HalfSecondTimeline : PlayableAsset { public override double duration => 0.5; }

    /// <summary>
    /// xUnit builds one instance per test, so the constructor's clean-up runs before every test.
    /// </summary>
    public class UiStoryTests : LoopTest
    {
        public UiStoryTests()
        {
            // These instances, the static dialogue-started listeners, running cutscenes, the
            // tutorial database and the NPC lists are shared across tests. A listener left from an
            // earlier test would, for example, make the two-line dialogue test count more than 2
            // starts.
            Player.instance = null; GUIManager._instance = null; EventManager.instance = null; Dialogue.instance = null; DialogueManager.instance = null;
            Dialogue.OnDialogueStarted.RemoveAllListeners(); CutsceneContent.currentCutscenes.Clear();
            TutorialData.database.Clear(); NPC.allNPCs.Clear(); PlayableNPC.npcs.Clear();
        }

        /// <summary>
        /// Makes a named object with one component. With a parent, SetParent's false argument keeps
        /// the new object's local position, rotation and scale.
        /// </summary>
        static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        // The player as its prefab is built (start/TitleScene.cs), with a new game's save active.
        static Player NewPlayerAndSave()
        {
            Make<EventManager>("EventManager");
            var gm = new GameObject("GameManager");
            // The game manager stays inactive, so its Awake never runs; it only serves as
            // GameManager.instance. NewGameInitial then makes a new game's file active.
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            ScriptableObject.CreateInstance<CrabFile>().NewGameInitial();
            var go = new GameObject("Player");
            go.tag = "PlayerMain";
            // Kinematic, so physics does not move the player; the tests place it by setting its
            // position.
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Animator>();
            Make<GroundDetector>("Ground", go.transform);
            var player = go.AddComponent<Player>();
            player.playerStats = ScriptableObject.CreateInstance<PlayerStats>();
            player.startingHealth = 10;
            player.InitializeHealth();
            go.AddComponent<PlayerInputRewired>();
            // One Head transform serves as both the head and the mouth, which NPC eyes are
            // expected to target while talking.
            player.mouthTransform = player.Head = Make<Transform>("Head", go.transform);
            // The MainCamera-tagged camera with a CameraController; the context-prompt test later
            // moves it through CameraController.instance.
            var camera = Make<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<CameraController>();
            return player;
        }

        /// <summary>
        /// Dialogue and DialogueManager share one object, and the text box child is handed back.
        /// The tests expect it to show the dialogue key itself, such as ShallowsChatter.
        /// </summary>
        static Dialogue NewDialogue(out LocalizedText textBox)
        {
            var go = new GameObject("Dialogue");
            var dialogue = go.AddComponent<Dialogue>();
            go.AddComponent<DialogueManager>().textBox = textBox = Make<LocalizedText>("TextBox", go.transform);
            return dialogue;
        }

        // The GUI and its HUD as the game scene holds them; the pause menu waits inactive.
        static GUIManager NewGui()
        {
            Make<LevelDirector>("LevelDirector");
            var gui = Make<GUIManager>("GUIManager");
            // The GUI gets its own event system with a standalone input module, which the Return
            // and Escape presses go through.
            gui._eventSystem = Make<EventSystem>("EventSystem", gui.transform);
            gui._eventSystem.gameObject.AddComponent<StandaloneInputModule>();
            gui.gameplayCanvas = Make<Canvas>("GameplayCanvas", gui.transform);
            gui.promptCanvas = Make<Canvas>("PromptCanvas", gui.transform);
            gui.letterboxTop = Make<RectTransform>("LetterboxTop", gui.gameplayCanvas.transform);
            gui.letterboxBottom = Make<RectTransform>("LetterboxBottom", gui.gameplayCanvas.transform);
            gui.glideMeter = Make<Image>("GlideMeter", gui.gameplayCanvas.transform);
            gui.contextPrompt = Make<ContextPrompt>("ContextPrompt", gui.promptCanvas.transform);
            gui.contextPrompt.prompt = Make<LocalizedText>("Prompt", gui.contextPrompt.transform);
            gui.contextPrompt.button = Make<LocalizedText>("Button", gui.contextPrompt.transform);
            var pause = new GameObject("PauseMenu");
            // The pause menu is built inactive and is not opened by any test that uses this GUI.
            pause.SetActive(false);
            gui.pauseMenu = pause.AddComponent<PauseMenuManager>();
            // An empty window stack, so no menu window counts as open.
            gui.menuWindowStack = new System.Collections.Generic.List<MenuWindow>();

            var hudGo = new GameObject("HUD");
            hudGo.transform.SetParent(gui.gameplayCanvas.transform, false);
            // The HUD stays inactive while each part is wired, and becomes active only after
            // hudEnabled is set, so its setup finds every reference.
            hudGo.SetActive(false);
            var hud = gui.HUD = hudGo.AddComponent<HUDManager>();
            hud.canvas = hudGo.AddComponent<Canvas>();
            hud.healthBar = Make<UIBar>("HealthBar", hudGo.transform);
            hud.healthBar.fill = Make<Image>("Fill", hud.healthBar.transform);
            hud.compassTransform = Make<Transform>("Compass", hudGo.transform);
            hud.compassRose = Make<Transform>("Rose", hud.compassTransform);
            hud.compassArrow = Make<Transform>("Arrow", hud.compassTransform);
            // An empty array: the compass has no direction markers.
            hud.NSEW = new Transform[0];
            // The loading prompt is a loose object outside the HUD hierarchy.
            hud.loadingPrompt = new GameObject("Loading");
            hud.addedClipsText = Make<TextMeshProUGUI>("AddedClips", hudGo.transform);
            // Both notification views are built by TitleScene.NotificationView, the same builder
            // the title scene uses.
            hud.itemNotification = TitleScene.NotificationView("ItemNotification", hudGo.transform);
            hud.tutorialNotification = TitleScene.NotificationView("TutorialNotification", hudGo.transform);
            hud.tutorialPromptContainer = Make<Transform>("SidePrompts", hudGo.transform);
            gui.hudEnabled = true;
            hudGo.SetActive(true);
            return gui;
        }

        // ---------- cutscenes and dialogue ----------

        // the player walking into a chatter trigger starts its dialogue, counts its progress choice and spends the trigger.
        [Fact]
        public void CutsceneTrigger_starts_its_dialogue_and_sets_its_progress_when_the_player_enters()
        {
            var player = NewPlayerAndSave();
            NewDialogue(out var textBox);
            var zone = new GameObject("Trigger");
            // A 4 m trigger box centred on the origin, where the new player stands.
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 4f;
            zone.AddComponent<DialogueTrigger>();
            var trigger = zone.AddComponent<CutsceneTrigger>();
            trigger.dialogueIndex = "ShallowsChatter";
            trigger.setProgressBoolTrue = true;
            // The choice names a constant whose int in the save is expected to count this one
            // play.
            trigger.progressChoice = new ProgressReaderBase.ChoiceEnum { constant = "ShallowsChatterCount" };
            // Within three frames the player is found inside the trigger. The trigger then shows
            // its dialogue, records ShallowsChatter, adds 1 to ShallowsChatterCount and disables
            // its own box so it cannot fire again.
            Engine.Run(3);

            Assert.True(Dialogue.isActive);
            Assert.Equal("ShallowsChatter", textBox.text);
            Assert.True(textBox.gameObject.activeSelf);
            Assert.True(ProgressManager.Instance.CheckProgress("ShallowsChatter"));
            Assert.Equal(1, CrabFile.current.GetInt("ShallowsChatterCount"));
            Assert.False(box.enabled);

            // Return passes the single line and closes the dialogue.
            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);
            Assert.False(Dialogue.isActive);
            Assert.False(textBox.gameObject.activeSelf);
        }

        // a playing cutscene holds the player's controls, gives them back when its timeline ends and marks its index seen.
        [Fact]
        public void CutsceneContent_takes_control_while_it_plays_and_gives_it_back_with_its_progress()
        {
            var player = NewPlayerAndSave();
            // A spawn point 5 m along z; the player is expected to stand on it once the cutscene
            // ends.
            Make<PlayerSpawnPoint>("Spawn").transform.position = new Vector3(0f, 0f, 5f);
            var go = new GameObject("Cutscene");
            go.AddComponent<PlayableDirector>();
            var cutscene = go.AddComponent<CutsceneContent>();
            // A 0.5 s timeline. The asserts expect it still playing after 5 frames and finished
            // after 40 more.
            cutscene.playable = ScriptableObject.CreateInstance<HalfSecondTimeline>();
            cutscene.dialogueIndex = "WakeUpInTheDeep";
            cutscene.updateProgressOnEnd = true;
            // An empty array and an empty event, so the end of the cutscene has nothing to
            // unparent or invoke.
            cutscene.unParentOnEnd = new Transform[0];
            cutscene.eventOnEnd = new UnityEvent();
            bool finished = false;
            cutscene.OnCutsceneFinish += () => finished = true;
            Engine.Run(1);

            // Playback is started directly, with no trigger involved.
            cutscene.StartPlayRoutine();
            Engine.Run(5);
            Assert.False(player.hasControl);
            Assert.False(finished);

            Engine.Run(40);
            Assert.True(finished);
            Assert.True(player.hasControl);
            Assert.True(ProgressManager.Instance.CheckProgress("WakeUpInTheDeep"));
            Assert.Equal(new Vector3(0f, 0f, 5f), player.transform.position);
        }

        // lines shown one after another each raise the dialogue events, and what was read is in the saved file.
        [Fact]
        public void Dialogue_lines_raise_their_events_in_turn_and_are_remembered_in_the_save()
        {
            NewPlayerAndSave();
            var dialogue = NewDialogue(out var textBox);
            int started = 0, ended = 0;
            // OnDialogueStarted is static and shared, while onDialogueEnded belongs to this
            // dialogue only.
            Dialogue.OnDialogueStarted.AddListener(() => started++);
            dialogue.onDialogueEnded.AddListener(() => ended++);
            Engine.Run(1);

            // Each line is started, shown and closed with Return before the next begins, so two
            // lines give 2 starts and 2 ends.
            foreach (var line in new[] { "Firth_Line1", "Firth_Line2" })
            {
                dialogue.StartDialogue(line);
                Engine.Run(2);
                Assert.Equal(line, textBox.text);
                Engine.PressKey(KeyCode.Return);
                Engine.Run(2);
            }
            Assert.Equal(2, started);
            Assert.Equal(2, ended);
            Assert.False(textBox.gameObject.activeSelf);

            // SaveGameData writes the active file to the game manager's saveSlot. Reading that
            // slot back gives the two keys, in reading order, in speachHistoryList.
            SaveDataMgr.SaveGameData();
            var loaded = GameManager.instance.LoadCrabFileFromSlot(GameManager.instance.saveSlot);
            Assert.Equal(new[] { "Firth_Line1", "Firth_Line2" }, loaded.progressData.speachHistoryList);
        }

        // ---------- NPCs ----------

        static NPC NewNpc(out EyeTracker eyes, bool headLook = false)
        {
            var go = new GameObject("Shromp");
            // The object stays inactive while the rig is wired. It stands 3 m along z from the
            // player at the origin.
            go.SetActive(false);
            go.transform.position = new Vector3(0f, 0f, 3f);
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<Animator>();
            var npc = go.AddComponent<NPC>();
            npc.dialogueIndex = "Shromp_Hello";
            // Head and mouth are one transform.
            npc.Head = npc.mouthTransform = Make<Transform>("Head", go.transform);
            npc.lookTarget = Make<Transform>("LookTarget", go.transform);
            eyes = Make<EyeTracker>("Eyes", go.transform);
            eyes.eyeMeshRenderer = eyes.gameObject.AddComponent<MeshRenderer>();
            // The shader property the eyes write into, which the pupil assert reads back; weight 1
            // asks for a full look.
            eyes.eyeTrackString = "_EyeTrack";
            eyes.weight = 1f;
            // Only the head-turn test passes true; otherwise headLook stays unset.
            if (headLook) npc.headLook = Make<MultiAimConstraint>("HeadLook", go.transform);
            go.SetActive(true);
            return npc;
        }

        // talking to an NPC starts its dialogue with it as the speaker, its eyes on the player's mouth until the end.
        [Fact]
        public void NPC_interact_starts_its_dialogue_and_looks_at_the_player_until_it_ends()
        {
            var player = NewPlayerAndSave();
            var dialogue = NewDialogue(out var textBox);
            var npc = NewNpc(out var eyes);
            Engine.Run(2);

            // Interact makes this NPC the speaker, aims its eyes at the player's mouth and blocks
            // controls until the dialogue ends.
            npc.Interact();
            Engine.Run(2);
            Assert.Same(npc, dialogue.speakingNPC);
            Assert.Equal("Shromp_Hello", textBox.text);
            Assert.Same(player.mouthTransform, eyes.targetTransform);
            Assert.True(npc.blockControls);
            // the pupils point back at the player (the NPC stands 3 m ahead of it along z)
            var block = new MaterialPropertyBlock();
            eyes.eyeMeshRenderer.GetPropertyBlock(block, 0);
            // The NPC is at z 3 and the player's mouth at z 0, so the test expects a z near -1.
            // The vector is printed as the failure message.
            Assert.True(block.GetVector("_EyeTrack").z < -0.9f, block.GetVector("_EyeTrack").ToString());

            // Closing the line clears the speaker and control block, moves the eyes' target off
            // the player's mouth and records Shromp_Hello as progress.
            Engine.PressKey(KeyCode.Return);
            Engine.Run(2);
            Assert.Null(dialogue.speakingNPC);
            Assert.False(npc.blockControls);
            Assert.NotSame(player.mouthTransform, eyes.targetTransform);
            Assert.True(ProgressManager.Instance.CheckProgress("Shromp_Hello"));
        }

        // an NPC with silent vocals plays the speaker's silent variant of its dialogue.
        [Fact]
        public void NPC_with_vocals_off_plays_the_silent_dialogue()
        {
            NewPlayerAndSave();
            NewDialogue(out var textBox);
            var npc = NewNpc(out _);
            npc.speakerID = "Shromp";
            // The shared setting is saved here and restored in finally, so later tests see the old
            // vocality even if an assert fails.
            var vocality = SettingsData.data.vocality;
            SettingsData.data.vocality = SettingsData.Vocality.Off;
            try
            {
                Engine.Run(1);
                npc.Interact();
                Engine.Run(2);
                // The expected key joins speaker id, dialogue index and Silent: Shromp +
                // Shromp_Hello + Silent gives Shromp_Shromp_Hello_Silent.
                Assert.Equal("Shromp_Shromp_Hello_Silent", textBox.text);
            }
            finally { SettingsData.data.vocality = vocality; }
        }

        // an NPC's head turns to a player inside its look radius and away from one outside it.
        [Fact]
        public void NPC_turns_its_head_to_a_player_within_its_look_radius()
        {
            var player = NewPlayerAndSave();
            NewDialogue(out _);
            var npc = NewNpc(out _, true);
            // The look target sits at the origin and the head faces -z, toward the player.
            npc.lookTarget.position = Vector3.zero;
            npc.Head.rotation = Quaternion.LookRotation(Vector3.back);
            Engine.Run(60);
            // After 60 frames with the player 3 m away, the constraint weight is expected above
            // 0.9; it is printed if not.
            Assert.True(npc.headLook.weight > 0.9f, npc.headLook.weight.ToString());

            // At z -20 the player is 23 m from the NPC, which the test expects to be outside the
            // look radius, so the weight falls below 0.1.
            player.transform.position = new Vector3(0f, 0f, -20f);
            Engine.Run(60);
            Assert.True(npc.headLook.weight < 0.1f, npc.headLook.weight.ToString());
        }

        // ---------- HUD ----------

        // in a new game the HUD's health bar follows the crab's health down, and back up with a flash; the GUI goes on
        // and Escape still pauses.
        [Fact]
        public void HealthBar_follows_the_players_health()
        {
            // MenuTests.NewGame builds a whole new game and returns its player; the bar's max of 5
            // comes from that game.
            var player = MenuTests.NewGame();
            var bar = GUIManager.instance.HUD.healthBar;
            Assert.Equal(5, bar.maxAmount);
            Assert.Equal(1f, bar.fill.fillAmount, 3);

            // Health 4 of 5 gives a fill of 4 / 5 = 0.8, checked to three decimals after 90
            // frames.
            player.health = 4;
            Engine.Run(90);
            Assert.Equal(4, bar.currentAmount);
            Assert.Equal(0.8f, bar.fill.fillAmount, 3);

            // Healing 1 shows the flash fill within 2 frames. Ninety frames later the bar reads 5
            // and the flash is hidden.
            player.Heal(1f);
            Engine.Run(2);
            Assert.True(bar.flashFill.gameObject.activeSelf);
            Engine.Run(90);
            Assert.Equal(5, bar.currentAmount);
            Assert.False(bar.flashFill.gameObject.activeSelf);
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            // The pause state is read before ClearSingletons, and the singletons are cleared
            // before the assert, so a failing assert still leaves none behind.
            bool paused = GameManager.instance.IsPaused();
            MenuTests.ClearSingletons();
            Assert.True(paused);
        }

        // a notification shows its text, goes after its display time, and the one queued behind it shows next.
        [Fact]
        public void Notification_play_shows_then_dismisses_and_shows_the_queued_one()
        {
            NewPlayerAndSave();
            // A standalone notification view with no parent.
            var n = TitleScene.NotificationView("Notification", null);
            Engine.Run(1);

            // Play shows the item now, and SpawnPrompt queues a tutorial prompt behind it with a
            // fixed timer of 1f.
            n.Play("ITEM_KELP_HEART");
            n.SpawnPrompt("TUTORIAL_NEXT", PromptTimer.FIXED, 1f);
            Engine.Run(2);
            Assert.Equal("ITEM_KELP_HEART", n.smallName.text);
            Assert.True(n.anim.GetBool("Open"));

            // After 200 frames the item has gone and the queued prompt shows. Within 70 more
            // frames its fixed time ends, and the view is dismissed with Open false.
            Engine.Run(200);
            Assert.Equal("TUTORIAL_NEXT", n.smallName.text);
            Engine.Run(70);
            Assert.True(n.dismissed);
            Assert.False(n.anim.GetBool("Open"));
        }

        // a prompt without a fixed time queued behind a notification leaves that notification its own display time;
        // the prompt shows after it and stays.
        [Fact]
        public void Notification_keeps_its_time_when_an_untimed_prompt_queues_behind_it()
        {
            NewPlayerAndSave();
            var n = TitleScene.NotificationView("Notification", null);
            Engine.Run(1);

            n.Play("ITEM_KELP_HEART");
            // The timer argument is the negation of FIXED. The test expects the prompt to stay
            // well past 300 frames whatever the 0f time.
            n.SpawnPrompt("TUTORIAL_NEXT", !PromptTimer.FIXED, 0f);
            Engine.Run(200);
            Assert.Equal("TUTORIAL_NEXT", n.smallName.text);
            Engine.Run(300);
            Assert.False(n.dismissed);
        }

        // the context prompt names the interactable in the player's reach and hides out of it; Interact there talks to the NPC.
        [Fact]
        public void ContextPrompt_names_the_NPC_in_reach_and_the_Interact_key_starts_its_dialogue()
        {
            var player = NewPlayerAndSave();
            var gui = NewGui();
            NewDialogue(out var textBox);
            var npc = NewNpc(out _);
            // TALK is the verb the prompt is expected to show. The capsule gives the NPC a
            // collider of its own.
            npc.interactVerb = "TALK";
            npc.gameObject.AddComponent<CapsuleCollider>();
            // A unit ground box centred 1.5 m below, so its top is at y -1.
            Make<BoxCollider>("Ground").transform.position = new Vector3(0f, -1.5f, 0f);
            // The camera is placed above and behind the player.
            CameraController.instance.transform.position = new Vector3(0f, 2f, -6f);
            // The probe sits at y -1 with radius 0.2, so it spans y -1.2 to -0.8 and overlaps the
            // ground box's top.
            player.groundDetector.testGround = true;
            player.groundDetector.radius = 0.2f;
            player.groundDetector.offset = new Vector3(0f, -1f, 0f);
            player.input = player.GetComponent<PlayerInputRewired>();
            player.grabRadius = Make<GrabRadius>("GrabRadius", player.transform);
            player.grabRadius.player = player;
            // A grab radius of 2 m around the player.
            player.grabRadius.radius = 2f;
            // At z 1.5 the NPC at z 3 is 1.5 m away, inside the 2 m radius; at z -5 it is 8 m away
            // and out of reach.
            player.transform.position = new Vector3(0f, 0f, 1.5f);
            Engine.Run(3);
            Assert.Equal("TALK", gui.contextPrompt.prompt.text);
            Assert.True(gui.contextPrompt.button.gameObject.activeSelf);

            player.transform.position = new Vector3(0f, 0f, -5f);
            Engine.Run(3);
            Assert.False(gui.contextPrompt.button.gameObject.activeSelf);
            // E out of reach starts no dialogue, so no speaker is set.
            Engine.PressKey(KeyCode.E);
            Engine.Run(2);
            Assert.Null(Dialogue.instance.speakingNPC);

            player.transform.position = new Vector3(0f, 0f, 1.5f);
            Engine.Run(3);
            Engine.PressKey(KeyCode.E);
            Engine.Run(2);
            Assert.Same(npc, Dialogue.instance.speakingNPC);
            Assert.Equal("Shromp_Hello", textBox.text);
        }

        // ---------- menus ----------

        // a button list selects its first usable button and a click on the selected button runs its action.
        [Fact]
        public void ButtonList_selects_its_first_usable_button_and_the_click_runs_it()
        {
            Make<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
            // The GUI manager exists but is disabled, so its Update does not run.
            Make<GUIManager>("GUIManager").enabled = false;
            var window = Make<Canvas>("Window").gameObject.AddComponent<MenuWindow>();
            var listGo = new GameObject("List");
            // The list object stays inactive until its three buttons are added.
            listGo.SetActive(false);
            listGo.transform.SetParent(window.transform);
            var list = listGo.AddComponent<ButtonList>();
            list.listTransform = listGo.transform;
            int clicks = 0;
            var flags = new ButtonFlag[3];
            for (int i = 0; i < 3; i++)
            {
                flags[i] = Make<ButtonFlag>("Button" + i, listGo.transform);
                var button = flags[i].gameObject.AddComponent<Button>();
                flags[i].button = button;
                // A click on the button calls the flag's OnClick, which the test expects to set
                // clicked and raise the flag's own onClick.
                button.onClick.AddListener(flags[i].OnClick);
                list.listElements.Add(button);
            }
            // Button 0 cannot be used, so the first usable button is button 1, which alone counts
            // clicks.
            flags[0].interactable = false;
            flags[1].onClick.AddListener(() => clicks++);
            window.startingSelectedElement = list;
            listGo.SetActive(true);
            Engine.Run(3);

            window.OpenWindow();
            Engine.Run(2);
            // Button 1 is selected, and moving down from it leads to button 2.
            Assert.Same(flags[1].gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Same(flags[2].button, flags[1].button.navigation.selectOnDown);

            Engine.PressKey(KeyCode.Return);
            Engine.Run(1);
            Assert.Equal(1, clicks);
            Assert.True(flags[1].clicked);
        }

        // a list's button spawned from its prefab keeps the prefab's wiring, pointed at the copy: Return on it runs
        // the copy's own flag.
        [Fact]
        public void AutoPopulatedList_spawns_a_button_whose_click_runs_its_own_flag()
        {
            Make<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
            // A prefab object whose click is wired to its own flag; the spawned copy is expected
            // to be rewired to the copy's flag.
            var prefab = Engine.NewPrefab("Button");
            var flag = prefab.AddComponent<ButtonFlag>();
            var button = prefab.AddComponent<Button>();
            flag.button = button;
            button.onClick.AddListener(flag.OnClick);
            var listGo = new GameObject("List");
            listGo.SetActive(false);
            var list = listGo.AddComponent<AutoPopulatedList>();
            list.listTransform = listGo.transform;
            // An empty list with hasEmpty spawns one button from emptyButtonPrefab at index 0, and
            // the test reads it there.
            list.nothingHereObject = new GameObject("NothingHere");
            list.hasEmpty = true;
            list.emptyButtonPrefab = flag;
            listGo.SetActive(true);
            Engine.Run(3);

            var spawned = list.listElements[0].GetComponent<ButtonFlag>();
            // The pointer entering with no event data makes the spawned button the one that Return
            // acts on.
            spawned.OnPointerEnter(null);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(1);
            // Only the copy's flag records the click; the prefab's flag stays unclicked.
            Assert.True(spawned.clicked);
            Assert.False(flag.clicked);
        }

        // ---------- tutorials ----------

        static TutorialData NewTutorial(TutorialCollection.Tutorials type, tutorialCategory category)
        {
            var data = ScriptableObject.CreateInstance<TutorialData>();
            data.name = type.ToString();
            data.tutorialType = type;
            data.tutorialCategory = category;
            // Keys are built from the tutorial's name, so Dodge gives TUT_Dodge_TITLE,
            // TUT_Dodge_BODY and TUT_Dodge_PROMPT.
            data.title = "TUT_" + type + "_TITLE";
            data.copy = "TUT_" + type + "_BODY";
            data.prompt = "TUT_" + type + "_PROMPT";
            return data;
        }

        // in a new game the crab walks into a tutorial zone: the start's popup shows its showstopper tutorial from the
        // start's collection, which is marked seen in the save and unlocked; Return closes it and the game runs again; a
        // second zone shows its own tutorial.
        [Fact]
        public void TutorialTriggerZone_shows_its_popup_that_Return_closes_and_the_tutorial_is_seen()
        {
            // Singletons are cleared before and after, so this full game neither inherits from nor
            // leaks into other tests.
            MenuTests.ClearSingletons();
            MenuTests.NewGame();
            var popup = GUIManager.instance.tutorialPopup;
            // Two zones, 8 wide, 4 tall and 1 deep at y 1. The one at z 4 is met before the one at
            // z 12 while walking forward.
            foreach (var (tutorial, z) in new[] { (TutorialCollection.Tutorials.Jump, 4f), (TutorialCollection.Tutorials.Dodge, 12f) })
            {
                var zoneGo = new GameObject(tutorial + "Zone");
                zoneGo.SetActive(false);
                zoneGo.transform.position = new Vector3(0f, 1f, z);
                var zone = zoneGo.AddComponent<TutorialTriggerZone>();
                zone.hasShowstopper = true;
                // Each zone uses the same tutorial for both its tutorial and its showstopper.
                zone.tutorial = zone.showstopper = tutorial;
                var box = zoneGo.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(8f, 4f, 1f);
                zoneGo.SetActive(true);
            }
            // Holding W for 45 frames walks the crab into the Jump zone.
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(45);

            Assert.True(popup.windowActive);
            Assert.Equal("TUT_Jump_TITLE", popup.title.text);
            // Time stops while the popup is up; after Return and 60 frames it runs at 1 again.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(TutorialCollection.SeenTutorial(TutorialCollection.Tutorials.Jump));
            Assert.True(TutorialCollection.Seen("Jump"));
            Engine.PressKey(KeyCode.Return);
            Engine.Run(60);
            Assert.False(popup.windowActive);
            Assert.Equal(1f, Time.timeScale);
            // W stays held for 120 more frames, carrying the crab into the Dodge zone, whose popup
            // then shows.
            Engine.Run(120);
            Engine.HoldKey(KeyCode.W, false);
            Assert.True(popup.windowActive);
            Assert.Equal("TUT_Dodge_TITLE", popup.title.text);
            MenuTests.ClearSingletons();
        }

        // a zone around the player that puts the dodge tutorial's side prompt on the HUD; one that speaks first is gone
        // once it is entered
        static TutorialTriggerZone NewMiniPromptZone(GUIManager gui, string chatter)
        {
            var dodge = NewTutorial(TutorialCollection.Tutorials.Dodge, tutorialCategory.TUTORIAL);
            dodge.copy = "";
            var collection = ScriptableObject.CreateInstance<TutorialCollection>();
            collection.tutorials = new[] { dodge };
            // CreateInstance already ran OnEnable while the list was empty, so it is called again
            // now that tutorials is set.
            collection.OnEnable();
            var prefab = Engine.NewPrefab("SidePrompt");
            var side = prefab.AddComponent<TutorialSidePrompt>();
            side.tutorialCollection = collection;
            prefab.AddComponent<Animator>();
            Make<LocalizedText>("Body", prefab.transform);
            // The HUD is expected to spawn side prompts from this prefab into
            // tutorialPromptContainer.
            gui.HUD.tutorialSidePromptPrefab = side;

            var zoneGo = new GameObject("DodgeZone");
            zoneGo.SetActive(false);
            var zone = zoneGo.AddComponent<TutorialTriggerZone>();
            zone.hasMiniPrompt = true;
            zone.tutorial = TutorialCollection.Tutorials.Dodge;
            zone.chatterBeforeTutorial = chatter;
            // A zone with chatter is also destroyed on enter; with null chatter the zone stays.
            zone.destroyOnEnter = chatter != null;
            var box = zoneGo.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 4f;
            zoneGo.SetActive(true);
            return zone;
        }

        // a mini-prompt zone puts the tutorial's side prompt on the HUD with its prompt text.
        [Fact]
        public void TutorialTriggerZone_with_a_mini_prompt_spawns_the_side_prompt()
        {
            var player = NewPlayerAndSave();
            var gui = NewGui();
            NewMiniPromptZone(gui, null);
            // A collider on the player, which is the collider that overlaps the 4 m trigger at the
            // origin.
            Make<SphereCollider>("Feet", player.transform);
            Engine.Run(3);

            Assert.Single(gui.HUD.sidePrompts);
            Assert.Equal("TUT_Dodge_PROMPT", gui.HUD.sidePrompts[0].bodyText.text);
            Assert.Same(gui.HUD.tutorialPromptContainer, gui.HUD.sidePrompts[0].transform.parent);
            Assert.True(gui.HUD.sidePrompts[0].anim.GetBool("Appear"));
        }

        // a mini-prompt zone that speaks first and goes once entered shows its side prompt after the chatter is read
        [Fact]
        public void TutorialTriggerZone_with_chatter_that_goes_on_enter_shows_the_side_prompt_after_the_chatter()
        {
            var player = NewPlayerAndSave();
            var gui = NewGui();
            NewDialogue(out var textBox);
            var zone = NewMiniPromptZone(gui, "DodgeChatter");
            Make<SphereCollider>("Feet", player.transform);
            Engine.Run(3);
            // The chatter shows first; the side prompt is checked only after Return closes it.
            Assert.True(textBox.gameObject.activeSelf);

            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);

            Assert.Single(gui.HUD.sidePrompts);
            Assert.Equal("TUT_Dodge_PROMPT", gui.HUD.sidePrompts[0].bodyText.text);
            // Unity's overloaded equality makes a destroyed zone compare equal to null.
            Assert.True(zone == null);
        }

        // the swarmite zone entered in a cutscene waits; entered again after it, it goes and its floor tilts to the end.
        [Fact]
        public void SwarmiteInteractionTriggerZone_entered_after_a_cutscene_tilts_the_floor_once_it_is_gone()
        {
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            var floor = new GameObject("Floor").AddComponent<FloorTilter>();
            var zone = new GameObject("SwarmiteZone").AddComponent<SwarmiteInteractionTriggerZone>();
            zone.krilHead = new GameObject("Kril").AddComponent<KrilHead>();
            // The first entry happens during a cutscene and is expected to wait. The second entry,
            // after the cutscene flag clears, starts the interaction.
            player.inCutscene = true;
            zone.EnterZone();
            player.inCutscene = false;
            zone.EnterZone();
            Engine.Run(300);

            Assert.True(zone == null);
            // After 300 frames the zone is gone and the floor's x angle reads 350, a 10° tilt
            // below zero in Unity's 0–360 range, checked to one decimal.
            Assert.Equal(350f, floor.transform.localEulerAngles.x, 1);
            Assert.False(SwarmiteInteractionTriggerZone.playingInteraction);
            // Singletons are cleared again so the next test does not start on this game.
            MenuTests.ClearSingletons();
        }
    }
}
