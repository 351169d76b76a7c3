/*
 * Tests saving and loading crab files, the save menu, a persisted user setting and progress flags.
 * Each test runs against a game manager built fresh by the constructor, with a new game's file
 * active. Several tests write real save files under the persistent data path. They then read them
 * back through the game manager or the save-data manager and assert on the loaded copy, not on the
 * file in memory. Most tests step the engine with Run or Step so that coroutines and deferred
 * writes finish before the asserts. Dispose clears the static instances and cached settings that
 * the constructor's objects set up.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Choice = ProgressReaderBase.ChoiceEnum;

namespace Tests
{
    /// <summary>
    /// xUnit creates one instance of this class for each test, so the constructor's setup and
    /// Dispose's teardown bracket every single test.
    /// </summary>
    public class SaveTests : LoopTest, IDisposable
    {
        /// <summary>
        /// The game manager that the constructor builds; tests call its save, load, slot and
        /// active-file methods directly.
        /// </summary>
        readonly GameManager gm;

        // the game manager awake as the title scene holds it (see TitleScene), with its settings and a new game active
        public SaveTests()
        {
            // Clearing the cached settings and the bus flag gives each test the same fresh start
            // that the volume test's restart step imitates.
            UserSettings._current = null;
            AudioManager.bussesInitialized = false;
            new GameObject("OptionsManager").AddComponent<OptionsManager>();
            new GameObject("ControlsManager").AddComponent<ControlsManager>();
            var go = new GameObject("GameManager");
            // The object stays inactive while components and references are attached, so the game
            // manager's Awake runs only at SetActive(true), after _events, _pm and noClipCamObj
            // are in place.
            go.SetActive(false);
            gm = go.AddComponent<GameManager>();
            gm._events = new GameObject("EventManager").AddComponent<EventManager>();
            gm._pm = new GameObject("PassengerManager").AddComponent<PassengerManager>();
            gm.noClipCamObj = Engine.NewPrefab("NoClipCam");
            go.AddComponent<UIReferences>();
            go.SetActive(true);
            // The GUI manager exists for lookups but is disabled, so its Update does not run
            // during these tests.
            new GameObject("GUIManager").AddComponent<GUIManager>().enabled = false;
            // ForceSave_before_a_session_starts sets this back to false to show that saving
            // depends on it.
            gm.sessionStarted = true;
            // The tests rely on this new game's file being CrabFile.current, the active file they
            // read and write.
            NewFile().NewGameInitial();
        }

        /// <summary>
        /// Nulls the static instances and the settings cache. The GameObjects themselves are not
        /// destroyed here.
        /// </summary>
        public void Dispose()
        {
            GameManager.instance = null; EventManager.instance = null; OptionsManager.instance = null; UIReferences.instance = null;
            ControlsManager.instance = null; AudioManager.instance = null; UserSettings._current = null;
        }

        static CrabFile NewFile() => ScriptableObject.CreateInstance<CrabFile>();
        /// <summary>
        /// Example: slot 2 becomes persistentDataPath + "/Saves/crabsave2", with no extension.
        /// </summary>
        static string SlotPath(int slot) => Application.persistentDataPath + "/Saves/crabsave" + slot;

        // ---- saves ----

        [Fact]
        public void ForceSave_writes_the_active_file_to_its_slot_and_it_loads_back_with_the_same_values()
        {
            // The file made active by the constructor; ForceSave writes it to gm.saveSlot, set to
            // 2 below.
            var file = CrabFile.current;
            file.SetInt("eggs", 4);
            file.currWorld = "Shallows";
            file.progressData[ProgressData.ShallowsProgress.CrossedThreshold].unlocked = true;
            // The test expects the loaded file's microplastics to report this wallet count.
            file.inventoryData.wallet.clips = 37;
            gm.saveSlot = 2;

            // The test gives the save five frames to finish before it checks the disk.
            gm.ForceSave(false);
            Engine.Run(5);

            Assert.True(File.Exists(SlotPath(2)));
            // A separate object read back from disk, which the NotSame check confirms.
            var loaded = gm.LoadCrabFileFromSlot(2);
            Assert.NotSame(file, loaded);
            Assert.Equal(4, loaded.GetInt("eggs"));
            Assert.Equal("Shallows", loaded.currWorld);
            Assert.Equal(37, loaded.microplastics);
            Assert.True(loaded.progressData[ProgressData.ShallowsProgress.CrossedThreshold].unlocked);
            // A flag that was never set must load as false, so the load cannot be marking every
            // flag unlocked.
            Assert.False(loaded.progressData[ProgressData.ShallowsProgress.RangoonChase].unlocked);
            // A new game starts at zero saves, so this single ForceSave is expected to count as 1.
            Assert.Equal(1, loaded.locationData.analytics.timesSaved);

            gm.lastCrabfile = loaded;
            gm.DeleteSaveFileInSlot(2);
            Assert.False(File.Exists(SlotPath(2)));
            // Once the slot is deleted, loading it yields null rather than a new file.
            Assert.Null(gm.LoadCrabFileFromSlot(2));
        }

        // choosing a save slot that holds no save yet starts the play session on a new game's file.
        [Fact]
        public void SetSaveSlot_on_a_slot_with_no_save_starts_the_session_on_a_new_file()
        {
            // The file active before a slot is chosen, kept to check that SetSaveSlot replaces it.
            var before = CrabFile.current;
            // SetSaveSlot is given an empty MSS collection and a GlobalAnimatorController on the
            // game manager's object to work with.
            gm.mssCollection = ScriptableObject.CreateInstance<MSSCollection>();
            gm.gameObject.AddComponent<GlobalAnimatorController>();

            // Nothing in this test has written slot 2, so the slot holds no save.
            gm.SetSaveSlot(2);

            Assert.NotSame(before, CrabFile.current);
            Assert.True(CrabFile.current.isActive);
            Assert.False(CrabFile.current.progressData[ProgressData.ShallowsProgress.CrossedThreshold].unlocked);
        }

        [Fact]
        public void ForceSave_before_a_session_starts_writes_nothing()
        {
            // With the session marked not started, ForceSave is expected to write nothing, not
            // even the Saves directory.
            gm.sessionStarted = false;
            gm.ForceSave(false);
            Engine.Run(5);
            Assert.False(Directory.Exists(Application.persistentDataPath + "/Saves"));
        }

        [Fact]
        public void ForceSave_refuses_to_overwrite_a_slot_saved_later_elsewhere()
        {
            // newer goes straight to slot 0 with a save time an hour ahead of now and a last
            // location of Grove, so the slot holds a save later than the active file's.
            var newer = NewFile();
            newer.NewGameInitial();
            newer.lastSaveTime = DateTime.Now.AddHours(1);
            newer.mostRecentSave.lastLocation = "Grove";
            SaveDataMgr.Save(newer, 0);
            // older becomes the active file with nine eggs; it is the file ForceSave would write.
            var older = NewFile();
            older.NewGameInitial();
            older.SetInt("eggs", 9);
            older.currLocation = "Shallows";

            // gm.saveSlot is not set in this test, and the asserts expect ForceSave to target slot
            // 0.
            gm.ForceSave(false);
            // the check reads the slot on another thread: frames go on until it has
            for (int i = 0; i < 300 && gm.lastCrabfile?.mostRecentSave.lastLocation != "Grove"; i++) { Engine.Step(); System.Threading.Thread.Sleep(5); }
            Engine.Run(5);

            // The later save on disk wins: lastCrabfile takes the Grove save, and slot 0 still
            // reads zero eggs instead of the older file's nine.
            Assert.Equal("Grove", gm.lastCrabfile.mostRecentSave.lastLocation);
            Assert.Equal(0, gm.LoadCrabFileFromSlot(0).GetInt("eggs"));
        }

        // builds a UI object and its inspector references: every empty component or object field gets a child of its own
        static Component Built(Type type, string name, Transform parent, int depth = 2)
        {
            // A RectTransform is added at creation, so each built object and each child made for a
            // field can sit in a UI hierarchy.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            // Asking for RectTransform reuses the transform the object already has, because a
            // second transform cannot be added.
            var c = type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            // Only public fields that are null, or that equal null the way unassigned Unity
            // objects do, get filled. With the default depth of 2, the root's component fields get
            // children at depth 1, whose own fields get children at depth 0, and those are left
            // empty.
            foreach (var f in type.GetFields().Where(f => depth > 0 && (f.GetValue(c) == null || f.GetValue(c).Equals(null))))
            {
                // A GameObject field gets a plain child named after the field. That child is built
                // as a RectTransform, which has no public fields to fill.
                if (f.FieldType == typeof(GameObject)) f.SetValue(c, Built(typeof(RectTransform), f.Name, go.transform).gameObject);
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(SaveMenu) && f.FieldType != typeof(StartScreen))
                    f.SetValue(c, Built(f.FieldType, f.Name, go.transform, depth - 1));
            }
            return c;
        }

        SaveMenu NewSaveMenu()
        {
            // The root menu has no parent.
            var menu = (SaveMenu)Built(typeof(SaveMenu), "SaveMenu", null);
            // Three slot buttons replace whatever Built put in saveButtons. They are named Slot0
            // to Slot2, so index i is slot i in the asserts.
            menu.saveButtons = Enumerable.Range(0, 3).Select(i => (SaveFileButtonFlag)Built(typeof(SaveFileButtonFlag), "Slot" + i, menu.transform)).ToArray();
            // The deletion tests' frame counts depend on this rate: 40 frames complete a hold,
            // while a release after 10 frames does not.
            foreach (var b in menu.saveButtons) b.deleteButtonFillRate = 2f;
            return menu;
        }

        [Fact]
        public void SaveMenu_lists_saved_slots_and_free_ones()
        {
            // Only slot 1 is saved, with the world Grove that its button is expected to show.
            CrabFile.current.currWorld = "Grove";
            SaveLoad.SaveGame(1);
            var menu = NewSaveMenu();

            menu.OpenWindow();
            Engine.Run(2);

            // Slot 0 has no save and shows its new-game object. usedSlots counts the one saved
            // slot, and lastValidSlot is its index, 1.
            Assert.True(menu.saveButtons[0].isNewGame);
            Assert.True(menu.saveButtons[0].newGame.activeSelf);
            Assert.False(menu.saveButtons[1].isNewGame);
            Assert.Equal("Grove", menu.saveButtons[1].levelText.text);
            Assert.Equal(1, menu.usedSlots);
            Assert.Equal(1, menu.lastValidSlot);
        }

        [Fact]
        public void SaveFileButton_held_in_deletion_mode_deletes_its_slot()
        {
            SaveLoad.SaveGame(1);
            var menu = NewSaveMenu();
            menu.OpenWindow();
            // In deletion mode, DeleteSelectedSlot starts the hold on slot 1's button. Forty
            // frames let it fill and delete the file, after which the button turns back into a
            // new-game one.
            menu.SetDeletionMode(true);

            menu.DeleteSelectedSlot(1);
            Engine.Run(40);

            Assert.False(SaveDataMgr.SlotExists(1));
            Assert.True(menu.saveButtons[1].isNewGame);
        }

        [Fact]
        public void SaveFileButton_released_early_keeps_its_slot()
        {
            SaveLoad.SaveGame(1);
            var menu = NewSaveMenu();
            menu.OpenWindow();
            menu.SetDeletionMode(true);

            menu.DeleteSelectedSlot(1);
            Engine.Run(10);
            // Lifting the pointer after 10 frames ends the hold, so the next 40 frames leave the
            // file and the button as they were.
            menu.saveButtons[1].OnPointerUp(null);
            Engine.Run(40);

            Assert.True(SaveDataMgr.SlotExists(1));
            Assert.False(menu.saveButtons[1].isNewGame);
        }

        // the save menu makes a copy of the chosen file active: the copy keeps the file's values and assists
        [Fact]
        public void SaveMenu_sets_a_copy_of_the_chosen_file_active_with_its_values()
        {
            // An int and an assist int are both set, so the test can tell that both stores are
            // carried into the copy.
            CrabFile.current.SetInt("eggs", 4);
            CrabFile.current.SetAssistInt("mission", 1);
            SaveLoad.SaveGame(1);
            var loaded = gm.LoadCrabFileFromSlot(1);

            // The built menu is not opened; SetFileAsActive is called on it directly.
            NewSaveMenu().SetFileAsActive(loaded);

            Assert.NotSame(loaded, CrabFile.current);
            Assert.Equal(4, CrabFile.current.GetInt("eggs"));
            Assert.Equal(1, CrabFile.current.GetAssistInt("mission"));
        }

        static SaveStateAnimator NewDoor()
        {
            var go = new GameObject("Door");
            // The object stays inactive until saveID, loadOnAwake, anim and animationNames are
            // set, so nothing on it runs without them.
            go.SetActive(false);
            var door = go.AddComponent<SaveStateAnimator>();
            door.saveID = "door-7";
            door.loadOnAwake = true;
            door.anim = go.AddComponent<Animator>();
            // The state indexes this list, so state 1 is expected to play Open.
            door.animationNames = new System.Collections.Generic.List<string> { "Closed", "Open" };
            go.SetActive(true);
            return door;
        }

        [Fact]
        public void SaveStateAnimator_restores_its_saved_state_by_id_from_a_loaded_file()
        {
            // A fresh door is in state 0. SaveToFile(1) records state 1 under door-7 in the active
            // file, and SaveGame(0) writes that file to slot 0.
            var door = NewDoor();
            Engine.Run(1);
            Assert.Equal(0, door.state);
            door.SaveToFile(1);
            SaveLoad.SaveGame(0);
            // The door is destroyed and a new game made active, so state 1 can only come back from
            // the loaded file.
            UnityEngine.Object.Destroy(door.gameObject);
            NewFile().NewGameInitial();

            // Once slot 0's file is active, a second door with the same id restores state 1, and
            // its animator is in Open after one frame.
            gm.SetActiveCrabfile(gm.LoadCrabFileFromSlot(0));
            var again = NewDoor();
            Engine.Run(1);

            Assert.Equal(1, again.state);
            Assert.True(again.anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        }

        // ---- settings ----

        static OptionsMenuOption NewVolumeOption(Transform list)
        {
            var go = new GameObject("MusicVolume");
            // Kept inactive until the slider listener, value text and preset button are attached.
            go.SetActive(false);
            go.transform.SetParent(list);
            var option = go.AddComponent<OptionsMenuOption>();
            option.optionType = OptionsMenuOption.OPTIONTYPE.Slider;
            option.optionIndex = "MusicVolume";
            option.slider = go.AddComponent<Slider>();
            // Moving the slider reaches the option only through this listener calling SetSlider.
            option.slider.onValueChanged.AddListener(option.SetSlider);
            option.sliderValueText = new GameObject("Value").AddComponent<TextMeshProUGUI>();
            option.enumButton = new GameObject("Preset").AddComponent<Button>();
            // The preset button's BasicMenuButton is pointed at the button itself.
            option.enumButton.gameObject.AddComponent<BasicMenuButton>().interact = option.enumButton;
            go.SetActive(true);
            return option;
        }

        [Fact]
        public void Volume_slider_sets_the_music_volume_and_it_persists_across_a_restart()
        {
            // The option is placed under an AutoPopulatedList; the second option below goes under
            // the same list.
            var list = new GameObject("Options").AddComponent<AutoPopulatedList>().transform;
            var option = NewVolumeOption(list);

            // Setting the slider value fires onValueChanged, so after one frame the music volume
            // reads 0.25.
            option.slider.value = 0.25f;
            Engine.Run(1);
            Assert.Equal(0.25f, AudioManager.musicVol);

            // This imitates a restart: the settings cache and bus state are cleared and the live
            // volume is forced to 1. InitBusses must then bring 0.25 back from the stored
            // settings.
            UserSettings._current = null;
            AudioManager.bussesInitialized = false;
            AudioManager.SetMusicVolume(1f);
            AudioManager.InitBusses();
            Assert.Equal(0.25f, AudioManager.musicVol);
            // A new option built afterwards also starts with its slider at 0.25.
            Assert.Equal(0.25f, NewVolumeOption(list).slider.value);
        }

        // ---- progress flags ----

        static Choice Flag(ProgressData.ShallowsProgress p) => new Choice { levelEnum = Choice.ProgressType.ShallowsProgress, shallowsChoice = p };

        /// <summary>
        /// before holds the Closed object and after holds the Open one. The tests expect Closed
        /// active and Open inactive while the flag is unset, and the reverse once it is set.
        /// </summary>
        static ProgressReaderEnabler NewGate(Choice choice, out GameObject closed, out GameObject open)
        {
            var reader = new GameObject("Gate").AddComponent<ProgressReaderEnabler>();
            reader.choice = choice;
            reader.before = new[] { closed = new GameObject("Closed") };
            reader.after = new[] { open = new GameObject("Open") };
            return reader;
        }

        static void NewSetter(ProgressSetterBase.ChoiceEnum.ProgressType type, Action<ProgressSetterBase.ChoiceEnum> set)
        {
            var go = new GameObject("Setter");
            // The object stays inactive while set fills in the choice, so the setter only runs
            // with both the level and the flag chosen.
            go.SetActive(false);
            var setter = go.AddComponent<ProgressSetterBase>();
            setter.choice = new ProgressSetterBase.ChoiceEnum { levelEnum = type };
            set(setter.choice);
            go.SetActive(true);
        }

        [Fact]
        public void ProgressSetter_writes_its_flag_and_the_gate_reading_it_opens()
        {
            // Calling Load after the gate exists makes the gate read its flag. The flag is unset
            // in a new game, so Closed shows.
            NewGate(Flag(ProgressData.ShallowsProgress.CrossedThreshold), out var closed, out var open);
            Engine.Run(1);
            CrabFile.current.Load();
            Assert.True(closed.activeSelf);
            Assert.False(open.activeSelf);

            // One frame after the setter activates, the flag is set in the active file and the
            // gate has switched to Open.
            NewSetter(ProgressSetterBase.ChoiceEnum.ProgressType.ShallowsProgress, c => c.shallowsChoice = ProgressData.ShallowsProgress.CrossedThreshold);
            Engine.Run(1);

            Assert.True(CrabFile.current.progressData[ProgressData.ShallowsProgress.CrossedThreshold].unlocked);
            Assert.False(closed.activeSelf);
            Assert.True(open.activeSelf);
        }

        [Fact]
        public void Loaded_file_sets_the_gates_of_its_flags()
        {
            // The flag is written to slot 0 from a separate file, and a fresh new game is made
            // active, so the gate starts on an unset flag.
            var file = NewFile();
            file.NewGameInitial();
            file.progressData[ProgressData.ShallowsProgress.RangoonChase].unlocked = true;
            SaveDataMgr.Save(file, 0);
            NewFile().NewGameInitial();
            NewGate(Flag(ProgressData.ShallowsProgress.RangoonChase), out var closed, out var open);
            Engine.Run(1);

            // Setting the loaded file active is enough for the gate to switch; no frame runs in
            // between.
            gm.SetActiveCrabfile(gm.LoadCrabFileFromSlot(0));

            Assert.False(closed.activeSelf);
            Assert.True(open.activeSelf);
        }

        [Fact]
        public void Delayed_reader_acts_only_once_the_save_has_finished_loading()
        {
            var reader = new GameObject("Reader").AddComponent<ProgressReaderBase>();
            reader.choice = Flag(ProgressData.ShallowsProgress.CrossedThreshold);
            // With delayActivate, the reader is expected to wait for the file's Load instead of
            // reacting when the flag changes.
            reader.delayActivate = true;
            int unlocked = 0;
            reader.isUnlocked = new UnityEngine.Events.UnityEvent();
            reader.isUnlocked.AddListener(() => unlocked++);
            Engine.Run(1);

            // Setting the flag leaves the count at 0; only the Load that follows fires isUnlocked,
            // once.
            SaveDataMgr.SetProgress(ProgressData.ShallowsProgress.CrossedThreshold, true);
            Assert.Equal(0, unlocked);
            CrabFile.current.Load();
            Assert.Equal(1, unlocked);
        }

        // a set hide flag hides the reader's item whatever index its show flags are read from.
        [Fact]
        public void CheckStatus_from_a_later_start_is_false_while_an_earlier_hide_flag_is_set()
        {
            SaveDataMgr.SetProgress(ProgressData.ShallowsProgress.RangoonChase, true);
            var reader = new GameObject("Reader").AddComponent<ProgressReaderBase>();
            var hideIf = new[] { Flag(ProgressData.ShallowsProgress.RangoonChase), Flag(ProgressData.ShallowsProgress.CrossedThreshold) };

            // Start index 1 points past RangoonChase to CrossedThreshold, yet the set RangoonChase
            // at index 0 still makes the result false.
            Assert.False(reader.checkStatus(new Choice[0], hideIf, 1));
        }

        [Fact]
        public void SaveBoolZone_entered_clears_its_flag_when_set_to_lock()
        {
            SaveDataMgr.SetProgress(ProgressData.ShallowsProgress.RangoonChase, true);
            var zone = new GameObject("Zone").AddComponent<SetSaveBoolZone>();
            // The choice sets only the Shallows flag. The test expects entering the zone with the
            // other fields at their defaults to clear RangoonChase.
            zone.choice = new SetSaveBoolZone.ChoiceEnum { shallowsChoice = ProgressData.ShallowsProgress.RangoonChase };

            zone.EnterZone();

            Assert.False(CrabFile.current.progressData[ProgressData.ShallowsProgress.RangoonChase].unlocked);
        }
    }
}
