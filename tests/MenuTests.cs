using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : LoopTest, IDisposable
    {
        // The settings file the tests before used: the options written here stay in this test's own
        readonly string settingsPath = UserSettings.MAINPATH;

        public MenuTests()
        {
            ClearSingletons();
        }

        public void Dispose()
        {
            ClearSingletons();
            UserSettings.MAINPATH = settingsPath;
        }

        internal static void ClearSingletons()
        {
            GameManager.instance = null;
            EventManager.instance = null;
            OptionsManager.instance = null;
            ControlsManager.instance = null;
            GUIManager.instance = null;
            UIReferences.instance = null;
            LoadingScreen.instance = null;
            StartScreen.instance = null;
            Loader.instance = null;
            Loader.hasLoaded = false;
            Player.instance = null;
            Player.isControllable = true;
            AudioManager.bussesInitialized = false;
            UserSettings._current = null;
            TutorialData.database.Clear();
            GameDataStorage.tutorialPromptOpen = false;
            Time.timeScale = 1f;
        }

        // The start's title scene (start/TitleScene.cs) with its start buttons shown.
        internal static void Title()
        {
            UserSettings.MAINPATH = Application.persistentDataPath + "/settings.dat";
            TitleScene.Register();
            SceneManager.LoadScene(0);
            Engine.Run(30);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(30);
        }

        // The start's first level after New Game, with the player made from the start's prefab standing on its ground.
        internal static Player NewGame()
        {
            Title();
            Engine.PressKey(KeyCode.Return);
            Engine.Run(120);
            return Player.instance;
        }

        static T Window<T>(string name, Transform parent) where T : MenuWindow
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            go.AddComponent<Canvas>();
            return go.AddComponent<T>();
        }

        // A button whose click reaches its flag, as the prefab's persistent call does
        static ButtonFlag Flag(string name, MenuWindow window)
        {
            var flag = new GameObject(name) { transform = { parent = window.transform } }.AddComponent<ButtonFlag>();
            flag.button = flag.gameObject.AddComponent<Button>();
            ((Button)flag.button).onClick.AddListener(flag.OnClick);
            return flag;
        }

        // a skill learned stays learned when the moon snail's menu closes and when its refund is declined with No; a refund
        // confirmed with Yes unlearns it and gives its points back.
        [Fact]
        public void MoonSnail_menu_keeps_learned_skills_until_a_refund_is_confirmed()
        {
            NewGame();
            var canvas = GUIManager.instance.gameplayCanvas.transform;
            var menu = Window<Menu_MoonSnail>("MoonSnailMenu", canvas);
            menu.skillTree = Window<SkillTreeWindow>("SkillTree", menu.transform);
            var skill = ScriptableObject.CreateInstance<SkillTreeData>();
            skill.skill = SkillTreeUnlocks.AirDodge;
            skill.cost = 2;
            new GameObject("AirDodge") { transform = { parent = menu.skillTree.transform } }.AddComponent<SkillTreeButtonFlag>().selectedData = new[] { skill };
            menu.skillTree.CollectButtons();
            menu.refundButton = Flag("Refund", menu);
            menu.refundButton.onClick.AddListener(menu.TryRefund);
            menu.SetStartingSelectedObject(menu.refundButton.button);
            var prompt = menu.tryPrompt = Window<YesNoMenuWindow>("RefundPrompt", canvas);
            prompt.Yes = Flag("Yes", prompt);
            prompt.Yes.onClick.AddListener(menu.DoRefund);
            prompt.No = Flag("No", prompt);
            prompt.SetStartingSelectedObject(prompt.Yes.button);
            menu.succeedRefundPrompt = Window<MenuWindow>("RefundDone", canvas);
            foreach (var window in new MenuWindow[] { menu, prompt, menu.succeedRefundPrompt })
            {
                window.gameObject.SetActive(true);
            }
            StatManager.instance.AdjustStat(StatManager.StatType.NEYMPOINTS, 2, true);
            Assert.True(skill.TryPurchase());
            menu.OpenWindow();
            Engine.Run(3);
            menu.Close();
            Engine.Run(3);
            Assert.True(SkillTreeUnlocks.AirDodge.IsUnlocked());

            // Refund, then No; Refund, then Yes
            foreach (var keys in new[] { new[] { KeyCode.Return, KeyCode.DownArrow, KeyCode.Return }, new[] { KeyCode.Return, KeyCode.Return } })
            {
                menu.OpenWindow();
                Engine.Run(3);
                foreach (var key in keys)
                {
                    Engine.PressKey(key);
                    Engine.Run(3);
                }
                bool declined = keys.Length == 3;
                Assert.Equal(declined, SkillTreeUnlocks.AirDodge.IsUnlocked());
                Assert.Equal(declined ? 0 : 2, StatManager.instance.statNeymPoints);
            }
        }

        // the levels bought at the moon snail's level panel are the ones picked and paid for.
        [Fact]
        public void LevelPanel_buys_as_many_levels_as_were_picked()
        {
            var gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            GameManager.instance.activeCrabfile = ScriptableObject.CreateInstance<CrabFile>();
            GameManager.instance.activeCrabfile.NewGameInitial();
            CrabFile.current.microplastics = 100;
            for (int i = 1; i <= 6; i++)
            {
                var level = ScriptableObject.CreateInstance<PlayerLevel>();
                level.level = i;
                Engine.AddResource("PlayerLevels/Level" + i, level);
            }
            new GameObject("Level").AddComponent<Level>();
            var player = new GameObject("Player");
            player.AddComponent<CapsuleCollider>();
            player.AddComponent<Rigidbody>().useGravity = false;
            player.AddComponent<Player>();
            var go = new GameObject("LevelPanel");
            go.SetActive(false);
            var panel = go.AddComponent<LevelPanel>();
            panel.counters = new LevelUpCounter[4];
            panel.statText = new TMPro.TextMeshProUGUI[4];
            for (int i = 0; i < 4; i++)
            {
                panel.counters[i] = new GameObject("Counter" + i) { transform = { parent = go.transform } }.AddComponent<LevelUpCounter>();
                panel.counters[i].amount = new GameObject("Amount" + i).AddComponent<TMPro.TextMeshProUGUI>();
                panel.statText[i] = new GameObject("Stat" + i).AddComponent<TMPro.TextMeshProUGUI>();
            }
            panel.CostOfNextLevelText = new GameObject("Cost").AddComponent<TMPro.TextMeshProUGUI>();
            panel.costScale = new[] { 10f, 10f, 10f, 10f };
            panel.maxLevel = 10;
            panel.buyArray = new[] { 2, 0, 0, 0 };

            panel.BuyStats();
            Assert.Equal(70, CrabFile.current.microplastics);
            Assert.Equal(2, Level.instance.Levelpos);
            Assert.Equal(2, Player.instance.overallLevel);
        }

        // the title's Options button opens the options window on its first volume, showing the volume that plays on a
        // first start; the right arrow raises it, applied and written to the settings file; the cancel key closes the window
        // back onto the Options button.
        [Fact]
        public void Title_options_open_on_the_first_volume_which_the_arrow_raises_and_cancel_closes()
        {
            Title();
            Engine.PressKey(KeyCode.DownArrow);
            Engine.Run(1);
            Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);
            var window = StartScreen.instance.optionsWindow;
            var master = (Slider)window.GetStartingSelectedObject();
            Assert.True(window.windowActive);
            Assert.Same(master.gameObject, EventSystem.current.currentSelectedGameObject);
            float before = master.value;
            Assert.Equal(AudioManager.masterVol, before, 3);

            Engine.PressKey(KeyCode.RightArrow);
            Engine.Run(1);
            Assert.Equal(before + 0.1f, AudioManager.masterVol, 3);
            UserSettings._current = null;
            Assert.Equal(before + 0.1f, UserSettings.GetSlider("MasterVolume"), 3);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.False(window.windowActive);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
        }

        [Fact]
        public void MenuWindow_that_prevents_manual_closing_stays_open_on_cancel()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GUIManager").AddComponent<GUIManager>().enabled = false;
            var go = new GameObject("Window");
            go.AddComponent<Canvas>();
            var window = go.AddComponent<MenuWindow>();
            window.SetStartingSelectedObject(new GameObject("Button") { transform = { parent = go.transform } }.AddComponent<Button>());
            window.preventManualClosing = true;
            window.OpenWindow();
            Engine.Run(2);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.True(window.windowActive);
        }

        // a window that runs a dialogue closes for it and opens again once the dialogue is read.
        [Fact]
        public void MenuWindow_running_a_dialogue_opens_again_once_it_is_read()
        {
            NewGame();
            var window = Window<MenuWindow>("Shop", GUIManager.instance.gameplayCanvas.transform);
            window.gameObject.SetActive(true);
            window.OpenWindow();
            Engine.Run(3);

            window.RunDialogue("ShopChatter");
            Engine.Run(3);
            Assert.False(window.gameObject.activeSelf);
            Assert.True(DialogueManager.instance.dialogueIsRunning);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);
            Assert.True(window.windowActive);
            Assert.True(window.gameObject.activeSelf);
        }

        // in the level, Escape opens the pause menu on its Status tab and pauses the game, its timer run out: the
        // tutorial prompt shows the next tutorial, Escape closes it and the menu stays; Return on a technique slot opens
        // the techniques' menu, whose Escape leaves the pause menu open; the tab keys switch its tabs, the Options tab on
        // its first volume, which Right raises; Escape again closes it and play goes on; a third Escape opens it again on
        // its tab, with no prompt.
        [Fact]
        public void PauseMenu_opens_on_escape_in_the_level_pausing_the_game_and_closes_on_escape_again()
        {
            var player = NewGame();
            var pauseMenu = GUIManager.instance.pauseMenu;

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.True(pauseMenu.windowActive);
            Assert.True(pauseMenu.gameObject.activeInHierarchy);
            Assert.True(GameManager.instance.IsPaused());
            var status = (StatusPanel)pauseMenu.tabs[pauseMenu.currentTabIndex];
            Assert.True(status.windowActive);
            Assert.True(pauseMenu.tutorialPanel.windowActive);
            Assert.Equal("TUT_Jump_TITLE", pauseMenu.tutorialPanel.mainPopup.title.text);
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.False(pauseMenu.tutorialPanel.windowActive);
            Assert.True(pauseMenu.windowActive);
            foreach (var slot in status.passengerSlots)
            {
                Engine.PressKey(KeyCode.DownArrow);
                Engine.Run(1);
            }
            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);
            Assert.True(status.techMenu.windowActive);
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.False(status.techMenu.windowActive);
            Assert.True(pauseMenu.windowActive);
            Engine.PressKey(KeyCode.PageDown);
            Engine.Run(2);
            Assert.Same(pauseMenu.options, pauseMenu.tabs[pauseMenu.currentTabIndex]);
            Assert.Same(pauseMenu.options.GetStartingSelectedObject().gameObject, EventSystem.current.currentSelectedGameObject);
            float volume = AudioManager.masterVol;
            Engine.PressKey(KeyCode.RightArrow);
            Engine.Run(1);
            Assert.Equal(volume + 0.1f, UserSettings.GetSlider("MasterVolume"), 3);
            Engine.PressKey(KeyCode.PageUp);
            Engine.Run(2);
            Assert.Same(status, pauseMenu.tabs[pauseMenu.currentTabIndex]);
            Vector3 at = player.transform.position;
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(30);
            Assert.Equal(at, player.transform.position);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(30);
            Engine.HoldKey(KeyCode.W, false);
            Assert.False(pauseMenu.windowActive);
            Assert.False(GameManager.instance.IsPaused());
            Assert.True(player.transform.position.z > at.z + 0.5f);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            var tab = pauseMenu.tabs[pauseMenu.currentTabIndex];
            Assert.True(tab.windowActive);
            Assert.True(tab.gameObject.activeInHierarchy);
            Assert.False(pauseMenu.tutorialPanel.windowActive);
        }
    }
}
