/*
 * Drives the game's world behaviour through whole scenes built in code. Each test assembles
 * GameObjects and components, runs the loop with Engine, and feeds it keys. It then asserts on
 * positions, health, loaded scenes, save-file values and global shader or audio state. The static
 * builders NewPlayer, Zone, TwoSectionLevel, Shell and DeathWorld share the setup: TwoSectionLevel
 * registers the Reef and Cave scenes and a LevelData resource, which the loading-zone, light and
 * teleport tests depend on. The constructor nulls static singletons, and tests that set globals
 * clear them again, many before their asserts so that a failure leaves nothing behind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each [Fact], so the constructor's resets run before every
    /// test here.
    /// </summary>
    public class WorldTests : LoopTest
    {
        // a race snail on the ground gets its starting push along its forward and rolls on.
        [Fact]
        public void RaceSnail_rolls_forward_once_it_finds_the_ground()
        {
            // The track is a 100 × 1 × 100 box at the origin with its top face at y = 0.5. The
            // snail starts at y = 1.5 with a default sphere collider of radius 0.5, so it has half
            // a metre to fall before it touches.
            new GameObject("Track").AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            var go = new GameObject("Snail");
            go.transform.position = new Vector3(0f, 1.5f, 0f);
            go.AddComponent<SphereCollider>();
            var snail = go.AddComponent<RaceSnail>();
            // AddComponent wires no references, so the snail's Rigidbody is handed to it through
            // rb here.
            snail.rb = go.AddComponent<Rigidbody>();
            // A nonzero startingForce stands for the push not yet given; the first assert expects
            // it back at 0 once the snail has met the ground.
            snail.startingForce = 1f;

            Engine.Run(30);

            // With no rotation the snail's forward is +z, so z above 0.5 shows it rolled that way.
            // The message prints the actual z when the check fails.
            Assert.Equal(0f, snail.startingForce);
            Assert.True(go.transform.position.z > 0.5f, $"z = {go.transform.position.z}");
        }

        // on a new game's file, the crab holding a found map piece presses E at the map table: the piece is placed and
        // the map shows its area.
        [Fact]
        public void MapTable_takes_the_found_piece_on_a_new_games_file()
        {
            // NewGame returns the crab of a fresh game, and CrabFile.current is the save these
            // keys are written to and read back from.
            var crab = MenuTests.NewGame();
            var file = CrabFile.current;
            var map = new GameObject("Map").AddComponent<MapManager>();
            // The material is built from the Standard shader so that the _areaDisplay float the
            // last assert reads has a material to live on.
            map.patchMaterial = new Material(Shader.Find("Standard"));
            map.floor = map.gameObject.AddComponent<MeshRenderer>();
            var go = new GameObject("MapTable");
            // The table is built inactive so that every field is set before its Awake and OnEnable
            // run, which Unity defers until SetActive(true).
            go.SetActive(false);
            go.transform.position = crab.transform.position + Vector3.forward;
            go.AddComponent<BoxCollider>();
            var table = go.AddComponent<MapPlacementTrigger>();
            table.vfx = new GameObject("Vfx").transform;
            table.flotsamPiece = new GameObject("Flotsam");
            // Three pieces are listed with flotsamPiece first; with one piece unlocked, the
            // asserts expect that first piece placed, mapFlotsam set and placedMapPieces at 1.
            table.pieceOrder = new[] { table.flotsamPiece, new GameObject("Pagurus"), new GameObject("Final") };
            go.SetActive(true);
            // A piece found on the way to the ice bridge
            file.SetInt("MapPiecesUnlocked", 1);
            // The zone is stored as the int value of the enum member, the form the save file
            // holds.
            file.SetInt("progressZone", (int)NitroliteParentReader.ProgressionZone.IceBridge);
            Engine.Run(2);

            Engine.PressKey(KeyCode.E);
            Engine.Run(5);
            // Singletons are cleared before the asserts, so a failing assert cannot leave them set
            // for the next test.
            BootTests.ClearSingletons();

            Assert.True(file.GetBool("mapFlotsam"));
            Assert.Equal(1, file.GetInt("placedMapPieces"));
            // _areaDisplay at 1 is the value expected once the single found piece is on the table.
            Assert.Equal(1f, map.patchMaterial.GetFloat("_areaDisplay"));
        }

        // the crab presses E at a switch in reach that is used by hand (not hit to use): it runs its interaction.
        [Fact]
        public void SaveStateInteractable_in_reach_is_used_with_the_interact_key()
        {
            var crab = MenuTests.NewGame();
            var go = new GameObject("Switch");
            go.SetActive(false);
            go.transform.position = crab.transform.position + Vector3.forward;
            go.AddComponent<BoxCollider>();
            var lever = go.AddComponent<SaveStateInteractableEntity>();
            // The lever takes no choice from the progress reader; the test checks only that
            // pressing E fires onInteract.
            lever.choice = ProgressReaderBase.ChoiceEnum.None;
            lever.onInteract = new UnityEngine.Events.UnityEvent();
            bool used = false;
            // The listener only flips used, the sole thing the assert checks.
            lever.onInteract.AddListener(() => used = true);
            go.SetActive(true);
            Engine.Run(2);

            Engine.PressKey(KeyCode.E);
            Engine.Run(5);
            BootTests.ClearSingletons();

            Assert.True(used);
        }

        /// <summary>
        /// Clears every static the world classes share: player, level manager and its scene name,
        /// zone manager, world data, corpse, GUI and light controller. No test then starts with
        /// another's objects.
        /// </summary>
        public WorldTests()
        {
            Player.instance = null;
            LevelManager.instance = null;
            LevelManager._currentGameScene = null;
            ZoneManager.instance = null;
            WorldData._worldData = null;
            PlayerCorpse.currentCorpse = null;
            GUIManager._instance = null;
            LightController.instance = null;
        }

        /// <summary>
        /// Builds a bare player at the given point, tagged Player on layer 8, with a capsule and a
        /// gravity-free Rigidbody so it holds whatever position a test sets. Tests that need it to
        /// fall switch player.rb.useGravity on.
        /// </summary>
        static Player NewPlayer(Vector3 at)
        {
            var go = new GameObject("Player");
            go.tag = "Player";
            go.layer = 8;
            go.transform.position = at;
            go.AddComponent<CapsuleCollider>();
            var rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            return go.AddComponent<Player>();
        }

        /// <summary>
        /// Builds a 2 m cube loading zone for one section at the given point. loadSections is
        /// empty, so it names no extra sections unless a test assigns some.
        /// </summary>
        static LoadingZone Zone(int section, Vector3 at)
        {
            var go = new GameObject("LoadingZone" + section);
            go.transform.position = at;
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            var zone = go.AddComponent<LoadingZone>();
            zone.sectionIndex = section;
            zone.loadSections = new int[0];
            return zone;
        }

        // A level of two sections (scenes "Reef" and "Cave"), each loaded by the world point of the same index.
        static LevelManager TwoSectionLevel()
        {
            // The WorldData instance is set as _worldData before any section is added. Each scene
            // appended to globalSections gets index Count - 1, so Reef is section 0 and Cave
            // section 1, and each world point loads its own index.
            var world = ScriptableObject.CreateInstance<WorldData>();
            WorldData._worldData = world;
            var data = ScriptableObject.CreateInstance<LevelData>();
            foreach (var name in new[] { "Reef", "Cave" })
            {
                // foreach gives the lambda a fresh name each pass, so Reef's scene makes ReefRock
                // and Cave's makes CaveRock.
                Engine.AddScene(name, () => new GameObject(name + "Rock"));
                // A section names its scene through a TextAsset whose name is the scene name.
                world.globalSections.Add(new LevelData.SectionData { scene = new TextAsset { name = name } });
                var point = new GameObject("WorldPoint");
                // World points stay inactive; here they only fill LevelData.worldPoints.
                point.SetActive(false);
                var wp = point.AddComponent<WorldPoint>();
                wp.loadSections = new[] { world.globalSections.Count - 1 };
                data.worldPoints.Add(wp);
            }
            // Registered under a path ending in Shallows, which is levelName below without its
            // leading underscore.
            Engine.AddResource("ScriptableObjects/ScenesData/LevelData/Shallows", data);
            new GameObject("ZoneManager").AddComponent<ZoneManager>();
            var go = new GameObject("LevelManager");
            // The manager's object stays inactive until level is assigned, so its startup sees the
            // Level component already set.
            go.SetActive(false);
            var level = go.AddComponent<Level>();
            level.levelName = "_Shallows";
            var manager = go.AddComponent<LevelManager>();
            manager.level = level;
            go.SetActive(true);
            return manager;
        }

        // the player crossing a loading zone makes the level manager load that zone's section scene, and the next
        // zone's section replaces it.
        [Fact]
        public void LoadingZone_crossed_by_the_player_loads_its_section_and_unloads_the_last()
        {
            // Zone 1 sits at z = 5 and zone 0 at z = 10. The player starts at the origin, outside
            // both 2 m boxes, and is then moved into each in turn.
            var manager = TwoSectionLevel();
            Zone(1, new Vector3(0f, 0f, 5f));
            Zone(0, new Vector3(0f, 0f, 10f));
            var player = NewPlayer(Vector3.zero);
            Engine.Run(2);

            // Entering the z = 5 zone should load section 1, Cave, and its CaveRock.
            player.transform.position = new Vector3(0f, 0f, 5f);
            Engine.Run(5);
            Assert.True(SceneManager.GetSceneByName("Cave").isLoaded);
            Assert.NotNull(GameObject.Find("CaveRock"));

            // Entering the z = 10 zone loads section 0, Reef, and unloads Cave. activeSection
            // follows to 0, and loading must have finished.
            player.transform.position = new Vector3(0f, 0f, 10f);
            Engine.Run(5);
            Assert.True(SceneManager.GetSceneByName("Reef").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Cave").isLoaded);
            Assert.Equal(0, manager.activeSection);
            Assert.False(manager.isLoading);
        }

        // the extra section a zone loads beside its own is unloaded by the next zone that doesn't load it.
        [Fact]
        public void LoadingZone_unloads_the_extra_section_the_last_zone_loaded()
        {
            TwoSectionLevel();
            // This section 1 zone also lists section 0, so Cave and Reef both load. The second
            // zone, also section 1, lists none, so Reef goes and Cave stays.
            Zone(1, new Vector3(0f, 0f, 5f)).loadSections = new[] { 0 };
            Zone(1, new Vector3(0f, 0f, 10f));
            var player = NewPlayer(Vector3.zero);
            Engine.Run(2);

            player.transform.position = new Vector3(0f, 0f, 5f);
            Engine.Run(5);
            Assert.True(SceneManager.GetSceneByName("Cave").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Reef").isLoaded);

            player.transform.position = new Vector3(0f, 0f, 10f);
            Engine.Run(5);
            Assert.True(SceneManager.GetSceneByName("Cave").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Reef").isLoaded);
        }

        // a player that lands on a moving platform rides it; once it stands on other ground, the platform leaves it.
        [Fact]
        public void MovingPlatform_carries_the_player_that_lands_on_it_until_it_steps_off()
        {
            // A 4 × 1 × 4 kinematic box at the origin with its top at y = 0.5. It is moved only by
            // setting its position.
            var platform = new GameObject("Platform");
            platform.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
            var moving = platform.AddComponent<MovingPlatform>();
            moving.rb = platform.AddComponent<Rigidbody>();
            moving.rb.isKinematic = true;
            // A separate default 1 m ground box at x = -10 for the player to step onto later.
            new GameObject("Ground").AddComponent<BoxCollider>().transform.position = new Vector3(-10f, 0f, 0f);
            var player = NewPlayer(new Vector3(0f, 3f, 0f));
            player.rb.useGravity = true;
            // The feet detector is a child one metre below the player's origin with radius 0.2, so
            // it moves with the player. The first assert reads its groundObject.
            var feetObject = new GameObject("Feet");
            feetObject.transform.SetParent(player.transform, false);
            var feet = feetObject.AddComponent<GroundDetector>();
            feet.radius = 0.2f;
            feet.testGround = true;
            feet.offset = new Vector3(0f, -1f, 0f);
            Engine.Run(60);
            // Sixty runs let the player fall from y = 3 onto the platform before the platform
            // starts moving.
            Assert.Same(platform, feet.groundObject);

            // Sixty shifts of 0.05 m move the platform 3 m along x. A carried player should end
            // near x = 3, checked to one decimal place.
            for (int i = 0; i < 60; i++)
            {
                platform.transform.position += new Vector3(0.05f, 0f, 0f);
                Engine.Run(1);
            }
            Assert.Equal(3f, player.transform.position.x, 1);

            // The player is set onto the other ground at x = -10, y = 1.5. After the platform
            // jumps another 3 m, it should still be at x = -10.
            player.transform.position = new Vector3(-10f, 1.5f, 0f);
            Engine.Run(5);
            platform.transform.position += new Vector3(3f, 0f, 0f);
            Engine.Run(5);
            Assert.Equal(-10f, player.transform.position.x, 1);
        }

        // A player that falls onto a bouncy platform is bounced back up.
        [Fact]
        public void BouncyPlatform_bounces_the_player_that_falls_onto_it_upwards()
        {
            // The pad's box is a trigger, so the player falls into it rather than resting on top.
            // bounceForce 2 is checked only for giving an upward push.
            var pad = new GameObject("Pad");
            pad.AddComponent<BoxCollider>().isTrigger = true;
            var bouncy = pad.AddComponent<BouncyPlatform>();
            bouncy.anim = pad.AddComponent<Animator>();
            bouncy.bounceForce = 2f;
            var player = NewPlayer(new Vector3(0f, 3f, 0f));
            player.rb.useGravity = true;
            // highest starts at float.MinValue and tracks the largest vertical velocity seen after
            // the landing.
            float highest = float.MinValue;
            bool landed = false;
            for (int i = 0; i < 90; i++)
            {
                Engine.Run(1);
                // The |= keeps landed true once y has dropped under 1.5, even after the bounce
                // lifts the player again.
                landed |= player.transform.position.y < 1.5f;
                if (landed)
                    highest = Mathf.Max(highest, player.rb.velocity.y);
            }
            Assert.True(landed);
            // Only an upward bounce gives a positive vy; a plain fall through the trigger gives
            // negative values only.
            Assert.True(highest > 0f, $"vy = {highest}");
        }

        // a damaging death pit hurts the player that falls in; a killing one calls the GameManager's death.
        [Fact]
        public void DeathPit_hurts_or_kills_the_player_that_falls_in()
        {
            // The player starts at y = 5, clear of the pit's 1 m trigger at the origin, with 5
            // health.
            var player = NewPlayer(new Vector3(0f, 5f, 0f));
            player.startingHealth = 5f;
            player.SetHealth(5f);
            var pit = new GameObject("Pit");
            pit.AddComponent<BoxCollider>().isTrigger = true;
            // With dealDamage on, the first drop into the pit should cost one point, taking health
            // from 5 to 4.
            pit.AddComponent<DeathPit>().dealDamage = true;
            Engine.Run(2);

            player.transform.position = Vector3.zero;
            Engine.Run(2);
            Assert.Equal(4f, player.health);

            // The GameManager sits on an inactive object so its own startup does not run. The test
            // sets instance itself and listens on onPlayerDie.
            var gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            bool died = false;
            GameManager.instance.onPlayerDie.AddListener(() => died = true);
            pit.GetComponent<DeathPit>().dealDamage = false;
            // The player is lifted out and dropped back so the pit sees it enter again, now with
            // dealDamage off.
            player.transform.position = new Vector3(0f, 5f, 0f);
            Engine.Run(2);
            player.transform.position = Vector3.zero;
            Engine.Run(2);
            // instance is cleared before the assert so a failure does not leave it set.
            GameManager.instance = null;
            Assert.True(died);
        }

        // in a new game the crab walks, claw out, into a vase standing in the level: the claw's hit breaks it, its
        // intact model giving way to the broken one.
        [Fact]
        public void Vase_breaks_when_the_crab_walks_its_claw_into_it()
        {
            var crab = MenuTests.NewGame();
            // The claw's hitbox as an attack clip switches it on: one metre in front of the crab
            var claw = new GameObject("Claw");
            claw.SetActive(false);
            claw.transform.SetParent(crab.transform, false);
            claw.transform.localPosition = Vector3.forward;
            // ~0 sets every bit of the mask, so the claw's box includes all layers in its
            // contacts.
            claw.AddComponent<BoxCollider>().includeLayers = ~0;
            var hitbox = claw.AddComponent<Hitbox>();
            hitbox.damage = 1f;
            hitbox.hitWeight = HITWEIGHT.MEDIUM;
            claw.SetActive(true);
            var vase = new GameObject("Vase");
            vase.SetActive(false);
            // The claw's default 1 m box spans z 0.5 to 1.5 in front of the crab, and the vase's
            // box spans z 2.5 to 3.5. The crab must walk about 1 m before the two touch.
            vase.transform.position = crab.transform.position + new Vector3(0f, 0f, 3f);
            vase.AddComponent<BoxCollider>();
            var prop = vase.AddComponent<BreakableProp>();
            prop.intactObjectParent = new GameObject("Intact");
            prop.intactObjectParent.transform.SetParent(vase.transform, false);
            prop.brokenObjectParent = new GameObject("Broken");
            prop.brokenObjectParent.transform.SetParent(vase.transform, false);
            // The broken model starts hidden; the asserts expect it shown and the intact one
            // hidden after the hit.
            prop.brokenObjectParent.SetActive(false);
            // Empty arrays give the prop nothing to scatter, fade or destroy while it still has
            // non-null lists.
            prop.brokenRigidbodies = new Rigidbody[0];
            // The chained assignment makes both fields the same empty array.
            prop.renderProperties = prop.renderPropertiesToDespawnImmediate = new DynamicRenderProperties[0];
            prop.objectsToDestroy = new GameObject[0];
            vase.SetActive(true);

            // W is held for 40 runs to walk the crab toward +z, then released with 5 more runs to
            // let the hit settle.
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(40);
            Engine.HoldKey(KeyCode.W, false);
            Engine.Run(5);
            BootTests.ClearSingletons();

            Assert.False(prop.intactObjectParent.activeSelf);
            Assert.True(prop.brokenObjectParent.activeSelf);
        }

        // in a new game the crab walks to a moon snail shell and rests there with the interact key: it is healed and
        // the shell is saved as its place; Escape closes the shell's menu, giving the crab its keys back, and the next
        // Escape pauses; after a restart, Continue on the title brings it back at the shell.
        [Fact]
        public void Rest_at_a_Moon_Snail_Shell_is_saved_and_Continue_comes_back_at_the_shell()
        {
            // The data path is kept so the save written in this game can be read again after
            // Engine.Reset.
            var dataPath = Engine.PersistentDataPath;
            // The level's shell, in every load of the level, with the collider the grab radius feels
            System.Action<Scene, LoadSceneMode> place = (scene, mode) => Shell("ReefShell", 1, new Vector3(0f, 1f, 6f)).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // The handler stays subscribed across the restart and is removed only after Continue
            // has loaded the level.
            SceneManager.sceneLoaded += place;
            var player = MenuTests.NewGame();
            // Health is lowered to 2 so the heal on resting, up to 5, shows in the assert.
            player.SetHealth(2f);
            // W held for 45 runs walks the crab up to the shell, and E then rests there.
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(45);
            Engine.HoldKey(KeyCode.W, false);
            Engine.PressKey(KeyCode.E);
            Engine.Run(3);
            Assert.Equal(5f, player.health);
            var menu = GUIManager.instance.MSSMenuManager;
            Assert.True(menu.windowActive);
            // The first Escape only closes the shell menu: the pause menu stays shut and control
            // returns. Only the second Escape pauses.
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.False(menu.windowActive);
            Assert.False(GUIManager.instance.pauseMenu.windowActive);
            Assert.True(Player.isControllable);
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.True(GUIManager.instance.pauseMenu.windowActive);

            // The loop and singletons are reset, the saved data path is restored and the title is
            // built again. DownArrow and then Return pick the title's second entry.
            Engine.Reset();
            MenuTests.ClearSingletons();
            Engine.PersistentDataPath = dataPath;
            MenuTests.Title();
            Engine.PressKey(KeyCode.DownArrow);
            Engine.Run(2);
            Engine.PressKey(KeyCode.Return);
            // Continue is given 240 runs to load the saved level and bring the crab back.
            Engine.Run(240);
            SceneManager.sceneLoaded -= place;

            Assert.Equal("ReefShell", CrabFile.current.currShellName);
            // x is checked to one decimal place and z to whole metres, so any z from 5.5 to 6.5
            // passes.
            Assert.Equal(0f, Player.instance.transform.position.x, 1);
            Assert.Equal(6f, Player.instance.transform.position.z, 0);
        }
    
        // each frame the light controller colours the world with its level's ambience for the active section.
        [Fact]
        public void LightController_colours_the_sky_with_the_ambience_of_the_active_section()
        {
            var manager = TwoSectionLevel();
            // Two ambiences are added: blue at index 0 and red at index 1, one per section. With
            // activeSection 1, red is expected first.
            manager.levelData = ScriptableObject.CreateInstance<LevelData>();
            manager.levelData.ambiences.Add(new LevelData.Ambience { backgroundColor = Color.blue });
            manager.levelData.ambiences.Add(new LevelData.Ambience { backgroundColor = Color.red });
            manager.activeSection = 1;
            // The current scene name is set to the level's name, _Shallows.
            LevelManager._currentGameScene = manager.level.levelName;
            var gui = new GameObject("GUI");
            // The GUIManager is put on an inactive object and set as _instance by hand, so its own
            // startup does not run.
            gui.SetActive(false);
            GUIManager._instance = gui.AddComponent<GUIManager>();
            var go = new GameObject("Sun");
            var light = go.AddComponent<LightController>();
            light.sun = go.AddComponent<Light>();
            light.followPlayer = new GameObject("Crab").transform;
            light.followViewport = new GameObject("Viewport").transform;
            light.north = new GameObject("North").transform;
            // The snow camera, particles and sprite get minimal objects: a 64×64 render texture
            // and an 8×8 sprite pivoted at its corner.
            light.snowCamera = new GameObject("SnowCamera").AddComponent<Camera>();
            light.snowCamera.targetTexture = new RenderTexture(64, 64, 0);
            light.snowParticleRenderer = new GameObject("Snow").AddComponent<ParticleSystem>();
            light.snowParticleSprite = new GameObject("SnowSprite").AddComponent<SpriteRenderer>();
            light.snowParticleSprite.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);

            Engine.Run(2);
            // SkyColor is read back as a global shader colour after two runs.
            Assert.Equal(Color.red, Shader.GetGlobalColor("SkyColor"));

            // Switching to section 0 should turn the sky blue within a single run.
            manager.activeSection = 0;
            Engine.Run(1);
            Assert.Equal(Color.blue, Shader.GetGlobalColor("SkyColor"));
        }

        // ---- fast travel, respawn and corpse, area zones ----

        // A Moon Snail Shell as a level holds it: the player comes out at its spawn transform, 2 m in front of it.
        static MoonSnailShell Shell(string id, int number, Vector3 at, Transform parent = null)
        {
            // SetParent with false comes before the world position is set, so the shell lands
            // exactly at the given point even under a parent. Its spawn child sits at local (0, 0,
            // 2).
            var go = new GameObject("MSS " + id);
            go.transform.SetParent(parent, false);
            go.transform.position = at;
            var shell = go.AddComponent<MoonSnailShell>();
            shell.nameID = id;
            shell.mssNumber = number;
            // The spawn transform is a child, so it moves and turns with the shell.
            shell.playerSpawnTransform = new GameObject("PlayerSpawn").transform;
            shell.playerSpawnTransform.SetParent(go.transform, false);
            shell.playerSpawnTransform.localPosition = new Vector3(0f, 0f, 2f);
            return shell;
        }

        // in the MSS menu's teleport panel, the zone's tab is picked, then a shell's button, whose teleport action moves
        // the player to that shell; the zone button's click moves the player to the shell picked too.
        [Fact]
        public void TeleportPanel_moves_the_player_to_the_shell_picked_in_the_MSS_menu()
        {
            new GameObject("OptionsManager").AddComponent<OptionsManager>();
            var manager = TwoSectionLevel();
            // The shells are numbered 1 and 2. CaveShell stands at (30, 0, 10), so its spawn at
            // local (0, 0, 2) is at (30, 0, 12), the position both asserts expect.
            manager.moonSnailShells = new List<MoonSnailShell> { Shell("ReefShell", 1, Vector3.zero), Shell("CaveShell", 2, new Vector3(30f, 0f, 10f)) };
            var player = NewPlayer(Vector3.zero);
            var panelGo = new GameObject("TeleportPanel");
            var panel = panelGo.AddComponent<TeleportPanel>();
            panel.canvas = panelGo.AddComponent<Canvas>();
            var zone = new GameObject("ShallowsButton").AddComponent<MSSZoneButton>();
            zone.teleportPanel = panel;
            zone.zoneSelection = TeleportPanel.ZoneSelection.TheShallows;
            var shellButton = new GameObject("CaveShellButton").AddComponent<MSSShellButton>();
            shellButton.teleportPanel = panel;
            // index 2 equals CaveShell's mssNumber; its position in the list would be 1.
            shellButton.index = 2;
            Engine.Run(2);

            // The zone is selected before the shell button's Teleport. Afterwards the player is
            // put back at the origin, and ButtonClicked on the zone is expected to reach the same
            // shell.
            zone.SelectZone();
            shellButton.Teleport();
            Engine.Run(2);
            Assert.Equal(new Vector3(30f, 0f, 12f), player.transform.position);
            player.transform.position = Vector3.zero;
            zone.ButtonClicked();
            Engine.Run(2);
            OptionsManager.instance = null;

            Assert.Equal(new Vector3(30f, 0f, 12f), player.transform.position);
        }

        // A game manager with a player made from its prefab, in a two-section level (its scene, loaded anew on a respawn)
        // holding the moon snail shell ReefShell at x = 20; the shell prefab Conch is a resource.
        static (GameManager gm, MoonSnailShell shell, Shell lost) DeathWorld()
        {
            // shell is assigned inside the scene factory, so the tuple returns the ReefShell made
            // by the LoadScene call below.
            MoonSnailShell shell = null;
            Engine.AddScene("Shallows", () =>
            {
                var ground = new GameObject("Ground").AddComponent<BoxCollider>();
                ground.size = new Vector3(200f, 1f, 200f);
                ground.transform.position = new Vector3(0f, -1f, 0f);
                // The scene holds its own GUIManager, built inactive and set by hand, with an
                // event system and an MSS menu on a canvas.
                var guiGo = new GameObject("GUIManager");
                guiGo.SetActive(false);
                GUIManager._instance = guiGo.AddComponent<GUIManager>();
                GUIManager._instance._eventSystem = new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
                var menu = new GameObject("MSSMenu");
                menu.AddComponent<Canvas>();
                GUIManager._instance.MSSMenuManager = menu.AddComponent<MSSMenuManager>();
                // The MainCamera tag lets Camera.main find this camera.
                var cam = new GameObject("Main Camera");
                cam.tag = "MainCamera";
                cam.AddComponent<Camera>();
                cam.AddComponent<AmplifyColorBase>();
                cam.AddComponent<CameraController>();
                // An Entities/Onesies/FaceCrabbing hierarchy is built under a World object.
                var entities = new GameObject("Entities").transform;
                entities.SetParent(new GameObject("World").transform);
                var onesies = new GameObject("Onesies").transform;
                onesies.SetParent(entities);
                new GameObject("FaceCrabbing").transform.SetParent(onesies);
                // TwoSectionLevel runs inside the factory, so every Shallows load, respawns
                // included, gets a fresh level and zone manager.
                TwoSectionLevel();
                shell = Shell("ReefShell", 1, new Vector3(20f, 1f, 0f));
            });
            SceneManager.LoadScene("Shallows");
            // LoadScene finishes on the next frame, so one run is needed before the scene's
            // objects exist.
            Engine.Run(1);
            new GameObject("OptionsManager").AddComponent<OptionsManager>();
            new GameObject("ControlsManager").AddComponent<ControlsManager>();
            var go = new GameObject("GameManager");
            // The GameManager is built inactive so that every reference and prefab below is set
            // before its startup runs on SetActive(true).
            go.SetActive(false);
            var gm = go.AddComponent<GameManager>();
            gm._events = new GameObject("EventManager").AddComponent<EventManager>();
            gm._pm = new GameObject("PassengerManager").AddComponent<PassengerManager>();
            gm.noClipCamObj = Engine.NewPrefab("NoClipCam");
            gm.noClipCamObj.SetActive(false);
            gm.noClipCamObj.AddComponent<NoClipCam>();
            // The player prefab carries a Rigidbody, a GroundDetector child, a capsule, an
            // Animator, stats, step sounds and a Lifecycle.
            gm.playerPrefab = Engine.NewPrefab("Player");
            gm.playerPrefab.tag = "Player";
            gm.playerPrefab.AddComponent<Rigidbody>();
            new GameObject("GroundDetector").AddComponent<GroundDetector>().transform.SetParent(gm.playerPrefab.transform);
            gm.playerPrefab.AddComponent<CapsuleCollider>();
            gm.playerPrefab.AddComponent<Animator>();
            gm.playerPrefab.AddComponent<Player>().playerStats = ScriptableObject.CreateInstance<PlayerStats>();
            gm.playerPrefab.AddComponent<ComponentsController>().stepSoundPlayer = gm.playerPrefab.AddComponent<AudioSource>();
            gm.playerPrefab.AddComponent<Lifecycle>();
            go.AddComponent<CheckpointController>();
            var ui = go.AddComponent<UIReferences>();
            ui.blackImage = go.AddComponent<UnityEngine.UI.Image>();
            ui.saveIndicatorController = go.AddComponent<SaveIndicatorController>();
            go.AddComponent<NoClip>();
            go.AddComponent<GlobalAnimatorController>();
            go.SetActive(true);
            // A fresh CrabFile gets its new-game values before the player is created.
            ScriptableObject.CreateInstance<CrabFile>().NewGameInitial();
            // The Conch prefab gets a Rigidbody and a Shell named Conch and is registered under
            // Shells/Conch. It is returned as lost so tests can compare the corpse's shell with
            // it.
            var lost = Engine.NewPrefab("Conch").AddComponent<Rigidbody>().gameObject.AddComponent<Shell>();
            lost.prefabName = "Conch";
            Engine.AddResource("Shells/Conch", lost);
            Engine.AddResource("Materials/_2D/SpriteDefault", new Material((Shader)null));
            // The player is created at (0, 1, 0) facing +z. Ten runs let it land on the ground,
            // whose top is at y = -0.5.
            gm.CreatePlayer(new Vector3(0f, 1f, 0f), Vector3.forward);
            Engine.Run(10);
            return (gm, shell, lost);
        }

        // in a new game the crab dies twice in a death pit its level holds, once in a boss's fight: each death
        // loads the level anew, the fight is over (the boss back, healed and calm, its fog wall down, its music stopped),
        // and the crab comes back at the level's spawn point with full health, lands, takes the keys again and can pause.
        // The second time it wears a shell, which its corpse keeps in the level.
        [Fact]
        public void Crab_that_walks_into_a_death_pit_comes_back_at_the_levels_spawn_point_each_time()
        {
            // boss is reassigned by each load of the scene, so after a death it names the new
            // boss; fight keeps the old one for the NotSame check.
            Boss boss = null;
            // The Conch prefab is registered under Shells/Conch for the shell the crab picks up
            // and its corpse later keeps.
            var conch = Engine.NewPrefab("Conch").AddComponent<Shell>();
            conch.prefabName = "Conch";
            Engine.AddResource("Shells/Conch", conch);
            // What the level's scene holds besides the start's: its spawn point aside, a shell beside it, a killing death pit
            // ahead and a boss
            System.Action<Scene, LoadSceneMode> build = (scene, mode) =>
            {
                // The spawn point is moved to (4, 1.5, -3), where the asserts expect the crab
                // back. The shell lies 1.5 m to its side, at x = 5.5.
                Object.FindObjectOfType<PlayerSpawnPoint>().transform.position = new Vector3(4f, 1.5f, -3f);
                CombatTests.NewShell(new Vector3(5.5f, 1.5f, -3f)).prefabName = "Conch";
                var pit = new GameObject("DeathPit");
                // The pit's 8 × 4 × 2 box centred at (4, 1, 5) spans z 4 to 6, so holding W from
                // the spawn at z = -3 walks the crab into it.
                pit.transform.position = new Vector3(4f, 1f, 5f);
                var box = pit.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(8f, 4f, 2f);
                pit.AddComponent<DeathPit>();
                var go = new GameObject("Boss");
                go.SetActive(false);
                go.transform.position = new Vector3(-10f, 1f, 0f);
                go.AddComponent<UnityEngine.AI.NavMeshAgent>();
                new GameObject("Model").AddComponent<SkinnedMeshRenderer>().transform.SetParent(go.transform);
                var enemy = go.AddComponent<Enemy>();
                enemy.stats = ScriptableObject.CreateInstance<EnemyStats>();
                // The boss starts at 20 health and takes 4 before each death; the asserts expect
                // 20 again after the reload.
                enemy.startingHealth = enemy._health = 20f;
                boss = go.AddComponent<Boss>();
                boss.musicEvent = "Music/Boss";
                boss.fogWall = new GameObject("FogWall").AddComponent<FogWall>().transform;
                go.SetActive(true);
            };
            SceneManager.sceneLoaded += build;
            try
            {
                var crab = MenuTests.NewGame();
                for (int death = 0; death < 2; death++)
                {
                    var before = crab;
                    var fight = boss;
                    // Setting aggro starts the fight that each death must end.
                    fight.enemy.aggro = true;
                    Engine.Run(2);
                    // Only before the second death does E pick up the shell beside the spawn, so
                    // only that death leaves a corpse.
                    if (death == 1)
                    {
                        Engine.PressKey(KeyCode.E);
                        Engine.Run(2);
                        Assert.NotNull(crab.shell);
                    }
                    // The hit leaves the boss damaged, which the reload is expected to undo.
                    fight.enemy.TakeDamage(new HitEvent(crab, fight.enemy, null) { damage = 4f });
                    Engine.HoldKey(KeyCode.W, true);
                    // Steps one at a time, at most 120, until Player.instance is no longer the
                    // crab from before the death.
                    for (int i = 0; i < 120 && Player.instance == before; i++) Engine.Step();
                    Engine.HoldKey(KeyCode.W, false);
                    Engine.Run(60);
                    crab = Player.instance;

                    Assert.NotSame(before, crab);
                    Assert.False(before.gameObject.activeInHierarchy);
                    Assert.Equal(4f, crab.transform.position.x, 1);
                    Assert.Equal(-3f, crab.transform.position.z, 1);
                    Assert.Equal(crab.maxHp, crab.health);
                    Assert.True(crab.onGround);
                    Assert.False(crab.inputLocked);
                    Assert.NotSame(fight, boss);
                    Assert.Equal(-10f, boss.transform.position.x, 1);
                    Assert.Equal(20f, boss.enemy.health);
                    Assert.False(boss.bossAggroed);
                    Assert.False(boss.fogWall.GetComponent<FogWall>().extruding);
                    Assert.Empty(Boss.currentActiveBosses);
                    Assert.Equal("", AudioManager.currentCombatMusicName);
                    // A corpse should exist only after the second death, when the crab wore a
                    // shell.
                    Assert.Equal(death == 1, PlayerCorpse.currentCorpse != null);
                }
                Engine.PressKey(KeyCode.Escape);
                Engine.Run(3);
                Assert.True(GameManager.instance.IsPaused());
            }
            finally
            {
                // The finally block removes the handler and clears singletons even when an assert
                // fails.
                SceneManager.sceneLoaded -= build;
                BootTests.ClearSingletons();
            }
        }

        // a shelled player with a clip dies of a lethal hit: it respawns at the last rested shell, and a corpse holding
        // its shell and clip is left (and saved) where it died; the new crab takes them back from it.
        [Fact]
        public void Player_killed_by_a_hit_respawns_at_the_rested_shell_leaving_a_corpse_with_its_shell_and_clips()
        {
            var (_, shell, lost) = DeathWorld();
            var first = Player.instance;
            // The crab takes a Conch clone and one clip and rests at ReefShell (x = 20). It then
            // moves to x = -10 to die there.
            first.TakeShell(Object.Instantiate(lost.gameObject));
            first.clips = 1;
            shell.Rest();
            first.transform.position = new Vector3(-10f, 1f, 0f);
            Engine.Run(5);

            // The damage of 1000 is well above the crab's health.
            first.TakeDamage(1000f);
            Engine.Run(60);
            var corpse = PlayerCorpse.currentCorpse;
            // locationData is read after the death to check what the save records of the corpse.
            var saved = CrabFile.current.locationData;

            Assert.True(first.dead);
            Assert.False(first.gameObject.activeInHierarchy);
            Assert.NotSame(first, Player.instance);
            Assert.Equal(20f, Player.instance.transform.position.x, 1);
            Assert.False(Player.instance.inputLocked);
            Assert.Null(Player.instance.shell);
            Assert.Equal(-10f, corpse.transform.position.x, 1);
            // currentShell is compared by reference with the lost prefab.
            Assert.Same(lost, corpse.currentShell);
            Assert.Equal(1, corpse.breadClips);
            Assert.True(saved.hasCorpse);
            Assert.Equal("Conch", saved.corpseData.shellName);

            corpse.Interact();
            Engine.Run(30);
            GameManager.instance = null; GUIManager._instance = null; OptionsManager.instance = null;
            // Unity appends "(Clone)" to the names of instantiated objects, so it is stripped
            // before the comparison.
            Assert.Equal("Conch", Player.instance.shell.name.Replace("(Clone)", ""));
            Assert.Null(PlayerCorpse.currentCorpse);
            Assert.Equal(1, Player.instance.clips);
        }

        // the player entering an area zone shows the area's name and starts the area's music.
        [Fact]
        public void AreaZone_entered_by_the_player_shows_the_area_name_and_starts_its_music()
        {
            // The music name and the AreaZone statics are reset so no earlier zone or track counts
            // as current.
            AudioManager.currentMusicName = "";
            AreaZone.Reset();
            new GameObject("OptionsManager").AddComponent<OptionsManager>();
            var title = new GameObject("AreaTitle").AddComponent<AreaTextScript>();
            title.areaText = new GameObject("AreaText").AddComponent<LocalizedText>();
            var go = new GameObject("Reef");
            go.transform.position = new Vector3(0f, 0f, 10f);
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A 4 m trigger cube at z = 10; the player at the origin starts outside it.
            box.size = new Vector3(4f, 4f, 4f);
            var zone = go.AddComponent<AreaZone>();
            zone.displayName = "The Reef";
            zone.areaMusic = "Music/Reef";
            // The zone's shell is parented under the zone at the zone's own position.
            zone.mss = Shell("ReefShell", 1, go.transform.position, go.transform);
            var player = NewPlayer(Vector3.zero);
            // A sphere-collider child is added to the player as its feet.
            var feet = new GameObject("Feet");
            feet.transform.SetParent(player.transform, false);
            feet.AddComponent<SphereCollider>();
            Engine.Run(2);

            player.transform.position = go.transform.position;
            Engine.Run(3);
            OptionsManager.instance = null;

            Assert.Same(zone, AreaZone.currentZone);
            Assert.True(title.areaText.gameObject.activeSelf);
            Assert.Equal("The Reef", title.areaText.text);
            Assert.Equal("Music/Reef", AudioManager.currentMusicName);
            // getPlaybackState returns the state through its out parameter; PLAYING shows the area
            // music actually started.
            AudioManager.musicInstance.getPlaybackState(out var state);
            Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, state);
        }
    }
}
