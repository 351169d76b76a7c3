/*
 * Drives the crab player through scenes built entirely in code, with simulated keys, and checks
 * landing, jumping, dodging, attacking, walking with the camera, spawning, grapple targeting, fork
 * throwing, grappling, climbing and the fishing minigame. The static builders (NewPlayer,
 * NewCamera, NewGround, NewGrapplePoint, NewThrower, NewFish) assemble only the components each
 * test needs, and the tests then advance the shared loop with Engine.Run step counts before
 * asserting. The constructor clears the Player and EventManager singletons and the static control
 * flag before each test. The New Game tests instead use MenuTests.ClearSingletons before and
 * after, so nothing a test leaves behind reaches the next one.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests : LoopTest
    {
        public PlayerTests()
        {
            // xUnit builds a new instance for each test, so these static resets run before every
            // test and stop a player or event manager from a previous test being reused.
            Player.instance = null; Player.isControllable = true; EventManager.instance = null;
            new GameObject("EventManager").AddComponent<EventManager>();
        }

        // the player prefab: a capsule body with a rigidbody, Rewired input and a ground detector at its feet
        static Player NewPlayer(Vector3 at)
        {
            // Components go on a prefab that is cloned at the end, so the clone starts with every
            // field below already set.
            var prefab = Engine.NewPrefab("Player");
            prefab.AddComponent<CapsuleCollider>();
            prefab.AddComponent<Rigidbody>();
            prefab.AddComponent<PlayerInputRewired>();
            var feet = new GameObject("Feet");
            feet.transform.SetParent(prefab.transform, false);
            var ground = feet.AddComponent<GroundDetector>();
            // The feet object sits at the body's centre and the detector reaches 1 m below it with
            // a 0.2 m sphere, so it touches only what lies under the capsule's bottom.
            ground.radius = 0.2f; ground.testGround = true; ground.offset = new Vector3(0f, -1f, 0f);
            var player = prefab.AddComponent<Player>();
            player.startingHealth = 5;
            var stats = player.playerStats = ScriptableObject.CreateInstance<PlayerStats>();
            stats.walkAccelerationRate = stats.walkAccelerationRateAir = 40f;
            stats.groundDragMoving = stats.groundDragStatic = 5f;
            stats.jumpForce = 8f; stats.timeBetwenJumps = 0.2f;
            stats.initDodgeSpeedMed = 15f; stats.dodgeForceTimeMed = 0.3f; stats.dodgeInvincibilityFramesMed = 10; stats.dodgeCooldown = 1f;
            // ~0 sets every bit of the mask, so spear rays hit all layers.
            stats.maxSpearRange = 20f; stats.spearHitMask = ~0;
            var hand = new GameObject("SpearHand");
            hand.transform.SetParent(prefab.transform, false);
            player.spearHandVisual = hand.transform;
            // Instantiate places the clone at the given point, and the clone's Player is returned
            // rather than the prefab's.
            return Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<Player>();
        }

        /// <summary>
        /// The box is centred on the origin and 1 m tall, so its top face is at y = 0.5.
        /// </summary>
        static void NewGround() => new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);

        // the main camera with its controller, following 5 m behind and 1 m above its target
        static CameraController NewCamera()
        {
            // The MainCamera tag is what Camera.main looks for.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0f, 2f, -6f);
            cam.AddComponent<Camera>();
            var controller = cam.AddComponent<CameraController>();
            controller.settings = ScriptableObject.CreateInstance<CameraSettings>();
            controller.settings.maxZoom = 5f; controller.settings.trackingVerticalOffset = 1f; controller.settings.BaseYawGain = 90f;
            return controller;
        }

        // the ground detector finds the floor under the feet, never the player's own body.
        [Fact]
        public void Player_is_grounded_only_once_it_lands()
        {
            // The player starts at y = 6, well above the ground's top at 0.5, so the first steps
            // must still be in free fall.
            NewGround();
            var player = NewPlayer(new Vector3(0f, 6f, 0f));
            Engine.Run(5);
            Assert.False(player.onGround);

            Engine.Run(90);
            Assert.True(player.onGround);
            // Checking the name shows that the detector's hit is the ground box and not the
            // player's own capsule.
            Assert.Equal("Ground", player.groundDetector.groundObject.name);
        }

        // jump leaves the ground; a second press in the air adds nothing.
        [Fact]
        public void Player_jumps_from_the_ground_but_not_again_in_the_air()
        {
            NewGround();
            NewCamera();
            // The default capsule is 2 m tall, so at y = 1.5 its bottom rests on the ground's top
            // at 0.5, and the detector's 0.2 m sphere at y = 0.5 touches the ground.
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            Engine.Run(10);

            Engine.PressKey(KeyCode.Space);
            Engine.Run(15);
            Assert.False(player.onGround);
            // The upward speed a few steps after the jump is the baseline for the second press.
            float vy = player.rb.velocity.y;
            Assert.True(vy > 1f, $"vy = {vy}");

            Engine.PressKey(KeyCode.Space);
            Engine.Run(1);
            // A second jump would add upward speed, so a lower value shows that only gravity acted
            // after the press in the air.
            Assert.True(player.rb.velocity.y < vy);
            Engine.Run(90);
            Assert.True(player.onGround);
        }

        // dodge bursts along the held direction, invincible for its frames; a second one waits for the cooldown.
        [Fact]
        public void Player_dodges_invincibly_along_the_held_direction_once_per_cooldown()
        {
            NewGround();
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            Engine.Run(10);

            // D is held one step before C so that the dodge reads a rightward direction when it
            // starts; 15 initial speed gives the vx > 10 check its margin.
            Engine.HoldKey(KeyCode.D, true);
            Engine.Run(1);
            Engine.PressKey(KeyCode.C);
            Engine.Run(2);
            Assert.True(player.inDodge);
            Assert.False(player.canBeDamaged);
            Assert.True(player.rb.velocity.x > 10f, $"vx = {player.rb.velocity.x}");

            // the invincibility lasts its frames (0.2 s), not the whole dodge (0.3 s)
            Engine.Run(13);
            Assert.True(player.inDodge);
            Assert.True(player.canBeDamaged);
            // 12 more steps end the dodge, and damage stays allowed afterwards.
            Engine.Run(12);
            Assert.False(player.inDodge);
            Assert.True(player.canBeDamaged);
            // This second press falls inside the 1 s cooldown, so no new dodge starts.
            Engine.PressKey(KeyCode.C);
            Engine.Run(2);
            Engine.HoldKey(KeyCode.D, false);
            Assert.False(player.inDodge);
        }

        // the attack clip's events set its windows: a forced lunge carries the crab along the attack; once the
        // non-attack cancel window closes, a dodge no longer cuts the attack short.
        [Fact]
        public void Attack_windows_lunge_the_player_and_keep_a_dodge_from_cancelling_the_attack()
        {
            NewGround();
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.currentLungeDistance = 2f;
            var view = new GameObject("View");
            // The view stays inactive while its Animator and PlayerView are added, so the view's
            // start-up code runs only after pv.player is set.
            view.SetActive(false);
            view.transform.SetParent(player.transform, false);
            view.AddComponent<Animator>();
            var pv = view.AddComponent<PlayerView>();
            pv.player = player;
            view.SetActive(true);
            Engine.Run(10);

            Engine.PressKey(KeyCode.J);
            Engine.Run(2);
            // The z before the lunge is the reference; the check at the end expects more than 1.5
            // of the 2 m lunge distance set above.
            float z = player.transform.position.z;
            // These two calls stand in for the attack clip's events and open the lunge and close
            // the non-attack cancel window.
            pv.ForceAttackLunge();
            pv.DisableNonAttackCancelling();
            Engine.HoldKey(KeyCode.D, true);
            Engine.Run(1);
            Engine.PressKey(KeyCode.C);
            Engine.Run(2);
            Engine.HoldKey(KeyCode.D, false);
            Assert.False(player.inDodge);
            Engine.Run(17);
            Assert.True(player.transform.position.z > z + 1.5f, $"z = {player.transform.position.z}");
        }

        [Fact]
        public void Player_ignores_the_move_keys_while_its_input_is_disabled()
        {
            NewGround();
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            Engine.Run(10);
            // Controls are disabled after the 10 settling steps, so the W hold below is the only
            // input that could move the player.
            player.input.DisableControls();

            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(40);
            Engine.HoldKey(KeyCode.W, false);

            Assert.Equal(Vector3.zero, player.InputDirection);
            // A 0.05 m tolerance allows for physics jitter while ruling out any walk along z.
            Assert.True(Mathf.Abs(player.transform.position.z) < 0.05f);
        }

        // in the start's first level, holding W walks the player straight along the camera's forward with the camera
        // keeping behind it; turning the camera turns where "forward" walks.
        [Fact]
        public void Player_walks_along_the_camera_that_follows_it_and_turns_with_it()
        {
            // Clearing the singletons before and after keeps the New Game scene's player and
            // camera from leaking into other tests.
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            var camera = CameraController.instance;
            Assert.True(player.onGround);
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(60);
            Vector3 p = player.transform.position;
            Assert.True(p.z > 1f, $"z = {p.z}");
            Assert.True(Mathf.Abs(p.x) < 0.1f);
            // The camera is expected 5 m behind and 1 m above the player, within 0.5 m.
            Assert.True(Vector3.Distance(camera.transform.position, p + new Vector3(0f, 1f, -5f)) < 0.5f, $"camera {camera.transform.position}, player {p}");

            Engine.HoldKey(KeyCode.W, false);
            // Holding the right arrow turns the camera, and the 30 idle steps let it settle before
            // x is recorded.
            Engine.HoldKey(KeyCode.RightArrow, true);
            Engine.Run(60);
            Engine.HoldKey(KeyCode.RightArrow, false);
            Engine.Run(30);
            float x = player.transform.position.x;
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(60);
            Engine.HoldKey(KeyCode.W, false);
            // W now walks along +x, showing that forward follows the turned camera and not the
            // world's z axis.
            Assert.True(player.transform.position.x > x + 1f, $"x {x} -> {player.transform.position.x}");
            MenuTests.ClearSingletons();
        }

        // a spawn point set to auto-spawn puts the player on it when the scene starts; another one doesn't.
        [Fact]
        public void PlayerSpawnPoint_places_the_player_only_when_set_to_auto_spawn()
        {
            var player = NewPlayer(Vector3.zero);
            // A kinematic body ignores gravity, so the position the spawn point sets stays exact
            // for the equality check.
            player.rb.isKinematic = true;
            // This spawn point keeps the default setting and sits elsewhere, so moving to it would
            // fail the check.
            new GameObject("Other spawn") { transform = { position = new Vector3(-8f, 0f, 0f) } }.AddComponent<PlayerSpawnPoint>();
            var spawn = new GameObject("Spawn").AddComponent<PlayerSpawnPoint>();
            spawn.transform.position = new Vector3(10f, 3f, -4f);
            spawn.autoSpawnPlayerHere = true;

            Engine.Run(2);

            Assert.Equal(spawn.transform.position, player.transform.position);
        }
    
        // a grapple point hanging from its reel, with the rope that holds it
        static GrapplePointEntity NewGrapplePoint(Vector3 at)
        {
            // The default sphere collider, 0.5 m in radius, gives the point a body for the
            // targeting scans to hit.
            var go = new GameObject("GrapplePoint");
            go.transform.position = at;
            go.AddComponent<SphereCollider>();
            var point = go.AddComponent<GrapplePointEntity>();
            point.rope = go.AddComponent<GrappleRope>();
            return point;
        }

        // holding focus aims the fork at the grapple point in front of the player; pressing it locks on.
        [Fact]
        public void Player_targets_and_locks_on_the_grapple_point_it_aims_at()
        {
            var camera = NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.rb.isKinematic = true;
            // With this camera assigned to the player, the player's focus can switch the camera's
            // state between Focusing and TrackingPlayer.
            player.cameraController = camera;
            var point = NewGrapplePoint(new Vector3(0f, 2f, 8f));
            Engine.Run(3);

            // Tab is pressed, not held, so after one step the point is targeted and focused on.
            Engine.PressKey(KeyCode.Tab);
            Engine.Run(1);
            Assert.Same(point, player.spearTech.currentSpearTarget);
            Assert.Same(point, player.focusTarget);
            Assert.Equal(CameraController.CameraState.Focusing, camera._state);

            Engine.Run(2);
            // Once the press has passed, the target and focus clear and the camera goes back to
            // tracking the player.
            Assert.Null(player.spearTech.currentSpearTarget);
            Assert.Null(player.focusTarget);
            Assert.Equal(CameraController.CameraState.TrackingPlayer, camera._state);
        }

        [Fact]
        public void Player_targets_by_area_scan_off_the_aim_line_but_not_beyond_fork_range()
        {
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.rb.isKinematic = true;
            // This point is 3 m off the aim line and about 10.5 m from the player, inside the 20 m
            // maxSpearRange, so only the area scan can pick it.
            var near = NewGrapplePoint(new Vector3(3f, 2f, 10f));
            // This point lies almost on the aim line but about 30 m away, beyond the 20 m range.
            NewGrapplePoint(new Vector3(-1f, 2f, 30f));
            Engine.HoldKey(KeyCode.Tab, true);
            Engine.Run(3);
            Assert.Same(near, player.spearTech.currentSpearTarget);

            // With the near point gone, the target clears instead of moving to the far point,
            // which shows that range excludes it.
            near.gameObject.SetActive(false);
            Engine.Run(2);
            Engine.HoldKey(KeyCode.Tab, false);
            Assert.Null(player.spearTech.currentSpearTarget);
        }

        // the area scan takes only what lies within the cone of the aim, not a grapple point beside the player.
        [Fact]
        public void Player_does_not_target_a_grapple_point_beside_it_by_area_scan()
        {
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.rb.isKinematic = true;
            // This point is 10 m to the player's right, 90 degrees off the forward aim, and well
            // within range.
            NewGrapplePoint(new Vector3(10f, 2f, 0f));
            Engine.HoldKey(KeyCode.Tab, true);
            Engine.Run(3);
            Engine.HoldKey(KeyCode.Tab, false);
            Assert.Null(player.spearTech.currentSpearTarget);
        }

        // a grapple point flies back up to its start on the reel and can't be aimed at until it is there.
        [Fact]
        public void GrapplePoint_cannot_be_targeted_while_it_flies_back_to_its_start()
        {
            NewCamera();
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.rb.isKinematic = true;
            var reel = new GameObject("Reel");
            reel.transform.position = new Vector3(0f, 2f, 8f);
            var point = NewGrapplePoint(new Vector3(0f, 2f, 8f));
            // The point keeps its world position under the reel, so its local position is zero.
            point.transform.SetParent(reel.transform, true);
            point.initialFlyPos = new GameObject("Start").transform;
            // The expected end (0, 5, 8) is the reel's (0, 2, 8) plus this (0, 3, 0) local offset.
            point.initialFlyPos.localPosition = new Vector3(0f, 3f, 0f);
            // At flySpeed 1 the 3 m flight is still going after 90 steps and is over after 150
            // more.
            point.flySpeed = 1f;
            Engine.Run(2);

            point.Fly();
            Engine.HoldKey(KeyCode.Tab, true);
            Engine.Run(90);
            Assert.True(point.IsFlying());
            Assert.Null(player.spearTech.currentSpearTarget);

            Engine.Run(60);
            Engine.HoldKey(KeyCode.Tab, false);
            Assert.False(point.IsFlying());
            Assert.Equal(new Vector3(0f, 5f, 8f), point.transform.position);
            Assert.Same(point, player.spearTech.currentSpearTarget);
        }

        // the player with its view and the spear projectile its prefab holds: a small ball flying at 20 m/s
        static Player NewThrower(int forkLevel)
        {
            var player = NewPlayer(new Vector3(0f, 1.5f, 0f));
            player.rb.isKinematic = true;
            // The view sits on the player's own object, and it is linked both ways: the view to
            // the player and the player to the view.
            var view = player.gameObject.AddComponent<PlayerView>();
            view.player = player; player._view = view;
            var spear = Engine.NewPrefab("Spear");
            spear.AddComponent<SphereCollider>().radius = 0.1f;
            // With gravity off, the spear keeps a straight line, so its velocity direction can be
            // compared with the direction to the target.
            spear.AddComponent<Rigidbody>().useGravity = false;
            var projectile = spear.AddComponent<ProjectileEntity>();
            projectile.maxRange = 20f; projectile.defaultSpeed = 20f;
            player.spearProjectile = spear;
            player.forkLevel = forkLevel; player.playerStats.throwCooldown = 0.5f;
            return player;
        }

        // with the fork, the throw key launches the spear projectile at the grapple point aimed at.
        [Fact]
        public void Player_throws_the_fork_at_the_target_it_aims_at()
        {
            NewCamera();
            var player = NewThrower(1);
            // This point starts about 10.4 m from the thrower, so being within 8 m after 10 steps
            // shows that the spear has moved towards it.
            var point = NewGrapplePoint(new Vector3(3f, 2f, 10f));
            Engine.HoldKey(KeyCode.Tab, true);
            Engine.Run(3);
            Engine.PressKey(KeyCode.K);
            Engine.Run(10);
            Engine.HoldKey(KeyCode.Tab, false);

            var thrown = Object.FindObjectOfType<ProjectileEntity>();
            Assert.NotNull(thrown);
            Assert.True(player.throwingSpear);
            Assert.Same(player, thrown.source);
            Vector3 to = point.transform.position - thrown.transform.position, v = thrown.rb.velocity;
            Assert.True(Vector3.Distance(thrown.transform.position, point.transform.position) < 8f, $"spear at {thrown.transform.position}");
            // Only the horizontal parts are compared, so any height difference between the spear
            // and the point does not affect the 3 degree check.
            Assert.True(Vector3.Angle(new Vector3(v.x, 0f, v.z), new Vector3(to.x, 0f, to.z)) < 3f, $"v {v}, to {to}");
        }

        // the crab throws nothing before it has a fork; the fork item picked up with the interact key gives it one. The
        // fork flying off adds an entity in the frame's key handling: the entity loops go on without throwing.
        [Fact]
        public void Player_throws_nothing_before_it_picks_up_a_fork_then_throws_it()
        {
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            var exceptions = new System.Collections.Generic.List<string>();
            // Only messages logged as exceptions are collected; the final check expects none from
            // the pickup and the throw.
            Application.logMessageReceived += (m, s, t) =>
            {
                if (t == LogType.Exception) exceptions.Add(m);
            };
            Engine.PressKey(KeyCode.K);
            Engine.Run(5);
            // Before the pickup, K starts no throw.
            Assert.False(player.throwingSpear);

            var fork = new GameObject("Fork");
            // The fork is built inactive and enabled only after choiceItem and hasParticle are
            // set, so its start-up code sees them.
            fork.SetActive(false);
            // 1 m in front of the player is close enough for the interact key to reach the fork's
            // 0.3 m sphere.
            fork.transform.position = player.transform.position + Vector3.forward;
            fork.AddComponent<SphereCollider>().radius = 0.3f;
            var item = fork.AddComponent<ForkItem>();
            item.choiceItem = SkillWorldUnlocks.BasicFork;
            item.hasParticle = true;
            fork.SetActive(true);
            Engine.Run(3);
            Engine.PressKey(KeyCode.E);
            Engine.Run(3);
            Engine.PressKey(KeyCode.K);
            Engine.Run(1);
            // The pickup is recorded in the current save's unlocks under BasicFork.
            Assert.True(CrabFile.current.unlocks[SkillWorldUnlocks.BasicFork].unlocked);
            Assert.True(player.throwingSpear);
            Assert.NotNull(Object.FindObjectOfType<ProjectileEntity>());
            Assert.Empty(exceptions);
        }

        // the fishing minigame's canvas and a speared fish held still (accuracy 0: it never darts) on three difficulty steps
        static FishingUI NewFishingGame(out TheFish fish)
        {
            NewCamera();
            // A kinematic player at the origin gives the fish a player without physics moving it.
            NewPlayer(Vector3.zero).rb.isKinematic = true;
            return NewFish(Vector3.zero, out fish);
        }

        static FishingUI NewFish(Vector3 at, out TheFish fish)
        {
            // A fresh colour manager is created for each fish scene.
            new GameObject("Colors").AddComponent<CharacterColorManager>();
            var fishGo = new GameObject("Fish");
            fishGo.transform.position = at;
            fishGo.AddComponent<SphereCollider>();
            fishGo.AddComponent<UnityEngine.AI.NavMeshAgent>();
            fish = fishGo.AddComponent<TheFish>();
            // startingHealth is set before InitializeHealth, which applies it.
            fish.startingHealth = 3; fish.InitializeHealth();
            fish.state = Character.CHARACTERSTATE.Spearred; // on the fork's line
            fish.stats = ScriptableObject.CreateInstance<EnemyStats>();
            fish.anim = fishGo.AddComponent<Animator>();
            fish.sfx = fishGo.AddComponent<FXEmitter>();
            // The one effect entry is disabled; the reel-loop test replaces the array with one
            // that has an event.
            fish.sfx.derigFX = new[] { new FXEmitter.DerigFX { enabled = false } };
            fish.catchDifficultyChange = new[] { new FishingUI.CatchDifficulty(), new FishingUI.CatchDifficulty(), new FishingUI.CatchDifficulty() };
            var ui = new GameObject("FishingUI", typeof(RectTransform)).AddComponent<FishingUI>();
            // Every part made by Rect is parented to the UI object, so all the parts belong to the
            // UI's hierarchy.
            RectTransform Rect(string name) => (RectTransform)new GameObject(name, typeof(RectTransform)) { transform = { parent = ui.transform } }.transform;
            ui.uiObject = Rect("Panel").gameObject;
            // The panel starts hidden, so seeing it active shows that the game routine has opened
            // it.
            ui.uiObject.SetActive(false);
            ui.targetCircle = Rect("Target").gameObject.AddComponent<UnityEngine.UI.Image>();
            ui.targetCircle.gameObject.AddComponent<ImageDetail>().sprites = new Sprite[2];
            ui.range = Rect("Range").gameObject.AddComponent<UnityEngine.UI.Image>();
            ui.playerBarRB = Rect("Bar").gameObject.AddComponent<Rigidbody2D>();
            ui.targetFishRB = Rect("FishBar").gameObject.AddComponent<Rigidbody2D>();
            ui.fishingLine = Rect("Line"); ui.fishOffset = Rect("Offset"); ui.center = Rect("Center"); ui.theFishHolder = Rect("Holder"); ui.reel = Rect("Reel");
            ui.potentialThrowIcons = new System.Collections.Generic.List<UnityEngine.UI.Image>();
            for (int i = 0; i < 3; i++) ui.potentialThrowIcons.Add(Rect("Throw").gameObject.AddComponent<UnityEngine.UI.Image>());
            // A linear curve from (0, 0) to (1, 1) returns its input unchanged.
            ui.successCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            ui.fishAccuracy = 0f;
            fish.fishingUI = ui;
            return ui;
        }

        // from New Game with the fork: thrown at the grapple point aimed at, 8 m ahead and 1 m over the crab's centre,
        // it flies straight at it and swings the crab under the point to its launch point on a platform; thrown at a fish
        // holding a fishing game, it starts the game, the crab fishing (its controls held) until the fish is landed.
        [Fact]
        public void Fork_swings_the_crab_from_a_grapple_point_and_starts_a_fish_fishing_game()
        {
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            player.forkLevel = 1;
            var platform = new GameObject("Platform").AddComponent<BoxCollider>();
            // The platform's top face is at y = 1.5, and it spans z from 13 to 19, which includes
            // the launch point's z of 15.
            platform.transform.position = new Vector3(0f, 1f, 16f);
            platform.size = new Vector3(6f, 1f, 6f);
            var point = NewGrapplePoint(new Vector3(0f, 2.5f, 8f));
            point.pointToLaunchTo = new GameObject("LaunchTo").transform;
            point.pointToLaunchTo.position = new Vector3(0f, 2.6f, 15f);
            Engine.HoldKey(KeyCode.Tab, true);
            Engine.Run(3);
            Engine.PressKey(KeyCode.K);
            Engine.Run(30);
            Engine.HoldKey(KeyCode.Tab, false);
            Assert.True(player.isGrappling);
            Assert.True(point.IsBeingUsed);
            // Part of the way through the swing the crab has moved forward but stays below the
            // point's 2.5 height.
            Assert.True(player.transform.position.z > 1f && player.transform.position.y < 2.5f, $"at {player.transform.position}");

            Engine.Run(120);
            Assert.False(player.isGrappling);
            Assert.True(player.onGround && player.transform.position.y > 2.4f && player.transform.position.z > 15f, $"at {player.transform.position}");

            // The fish is placed 4 m ahead of where the crab landed, so the next K throw can aim
            // at it.
            var ui = NewFish(player.transform.position + new Vector3(0f, 0f, 4f), out var fish);
            bool landed = false;
            fish.onInteract.AddListener(() => landed = true);
            Engine.Run(2);
            Engine.PressKey(KeyCode.K);
            Engine.HoldKey(KeyCode.UpArrow, true);
            Engine.Run(60);
            // During the game the crab is fishing and has lost control, as the check at the end
            // confirms it gets back.
            Assert.True(player.spearFishing && ui.fishingInProgress && !player.hasControl);

            Engine.Run(180);
            Engine.HoldKey(KeyCode.UpArrow, false);
            Assert.True(landed);
            Assert.False(player.spearFishing || !player.hasControl);
            MenuTests.ClearSingletons();
        }

        // from New Game, holding W walks the crab up a flight of 0.3 m steps, pulls it up the 1.2 m terrain ledge at
        // their top, and climbs the wall behind the ledge, in its climbable trigger, onto its top.
        [Fact]
        public void Player_walks_up_stairs_pulls_itself_up_a_ledge_and_climbs_a_wall()
        {
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            // Box builds a collider from its lowest and highest corners: the centre is their
            // midpoint, and the size is their difference.
            BoxCollider Box(Vector3 min, Vector3 max)
            {
                var box = new GameObject("Box").AddComponent<BoxCollider>();
                box.transform.position = (min + max) / 2f;
                box.size = max - min;
                return box;
            }
            var stairs = new GameObject("Stairs");
            // The stairs stay inactive until their colliders array is filled in, so StairsBehavior
            // starts with all four steps.
            stairs.SetActive(false);
            var steps = new Collider[4];
            for (int i = 0; i < 4; i++)
                steps[i] = Box(new Vector3(-2f, 0.5f, 4f + 0.5f * i), new Vector3(2f, 0.8f + 0.3f * i, 8f));
            stairs.AddComponent<StairsBehavior>().colliders = steps;
            stairs.SetActive(true);
            // The ledge's top at 2.9 is 1.2 m above the top step at 1.7, and it covers z from 8 to
            // 12, right where the steps end.
            var ledge = Box(new Vector3(-2f, 0.5f, 8f), new Vector3(2f, 2.9f, 12f)).gameObject;
            ledge.layer = LayerMask.NameToLayer("Ground");
            ledge.AddComponent<Terrain>();
            var wall = Box(new Vector3(-2f, 0.5f, 12f), new Vector3(2f, 5.5f, 16f));
            var climbable = wall.gameObject.AddComponent<BoxCollider>();
            climbable.isTrigger = true;
            // Growing the trigger by 0.6 m on each axis, around the same centre, puts its faces
            // 0.3 m outside the wall on every side.
            climbable.size = wall.size + new Vector3(0.6f, 0.6f, 0.6f);
            var up = new GameObject("Up").transform;
            up.SetParent(wall.transform, false);
            // A -90 degree turn about x points this transform's forward axis straight up.
            up.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            wall.gameObject.AddComponent<ClimbingWallBehavior>().angleReferencePoint = up;
            Engine.Run(3);

            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(75);
            // After 75 steps the crab is higher than 2.6 but not climbing, so it got there by the
            // stairs.
            Assert.True(player.transform.position.y > 2.6f && !player.climbing, $"at {player.transform.position}");
            Engine.Run(60);
            // Above 3.8 and past z = 8, the crab is on the ledge's top.
            Assert.True(player.transform.position.y > 3.8f && player.transform.position.z > 8f, $"at {player.transform.position}");
            Engine.Run(40);
            Assert.True(player.climbing);
            Engine.Run(40);
            Engine.HoldKey(KeyCode.W, false);
            Engine.Run(60);
            Assert.False(player.climbing);
            // The wall's top is at 5.5, so y > 6.4 and z > 12 with ground contact mean the crab
            // stands on top of the wall.
            Assert.True(player.onGround && player.transform.position.y > 6.4f && player.transform.position.z > 12f, $"at {player.transform.position}");
            MenuTests.ClearSingletons();
        }

        // keeping the aim on the fish fills the catch: the fish is landed and interacted with.
        [Fact]
        public void FishingGame_lands_the_fish_the_player_keeps_aiming_at()
        {
            var ui = NewFishingGame(out var fish);
            bool landed = false;
            fish.onInteract.AddListener(() => landed = true);
            // The routine is started directly, with no throw, so the game runs with just the fish
            // and the held aim key.
            ui.StartCoroutine(ui.FishingGameRoutine(fish));
            Engine.HoldKey(KeyCode.UpArrow, true);
            Engine.Run(30);
            Assert.True(ui.uiObject.activeSelf);
            Assert.Equal(FishingUI.STATE.InProgress, ui.state);

            Engine.Run(150);
            Engine.HoldKey(KeyCode.UpArrow, false);
            Assert.Equal(FishingUI.STATE.Success, ui.state);
            Assert.True(landed);
        }

        // the fish's reel loop sounds while the game runs and stops once the fish is landed.
        [Fact]
        public void FishingGame_stops_the_fishs_reel_loop_once_the_fish_is_landed()
        {
            var ui = NewFishingGame(out var fish);
            const string loop = "event:/Fishing/ReelLoopLanded";
            // The effect now names an FMOD event, so the test can ask FMOD whether any instance of
            // it is playing.
            fish.sfx.derigFX = new[] { new FXEmitter.DerigFX { eventReference = new FMODUnity.EventReference { Path = loop } } };
            bool Playing()
            {
                FMODUnity.RuntimeManager.GetEventDescription(loop).getInstanceList(out var instances);
                // An instance counts only if its playback state can be read and that state is
                // PLAYING.
                return System.Array.Exists(instances, i => i.getPlaybackState(out var s) == FMOD.RESULT.OK && s == FMOD.Studio.PLAYBACK_STATE.PLAYING);
            }
            ui.StartCoroutine(ui.FishingGameRoutine(fish));
            Engine.HoldKey(KeyCode.UpArrow, true);
            Engine.Run(30);
            Assert.True(Playing());

            Engine.Run(150);
            Engine.HoldKey(KeyCode.UpArrow, false);
            Assert.Equal(FishingUI.STATE.Success, ui.state);
            // Two steps after success, the loop must have stopped.
            Engine.Run(2);
            Assert.False(Playing());
        }

        [Fact]
        public void FishingGame_snaps_the_line_pulled_too_hard_and_raises_the_difficulty_one_step()
        {
            var ui = NewFishingGame(out var fish);
            ui.StartCoroutine(ui.FishingGameRoutine(fish));
            Engine.HoldKey(KeyCode.UpArrow, true);
            // Holding E along with the aim pulls too hard; within 100 steps the line snaps and the
            // state is Failure.
            Engine.HoldKey(KeyCode.E, true);
            Engine.Run(100);
            Engine.HoldKey(KeyCode.E, false);
            Engine.HoldKey(KeyCode.UpArrow, false);
            Assert.Equal(FishingUI.STATE.Failure, ui.state);

            Engine.Run(240);
            // Unity's == treats a destroyed object as null, so this shows that the UI has removed
            // itself after the failure.
            Assert.True(ui == null);
            // The failure moves the fish from difficulty step 0 to step 1 of its three.
            Assert.Equal(1, fish.alreadyThrownToDifficultyIndex);
        }

        // past the timeout the line homes in on the fish, even with the aim away from it.
        [Fact]
        public void FishingGame_past_its_timeout_lands_the_fish_the_aim_missed()
        {
            var ui = NewFishingGame(out var fish);
            ui.timeoutTime = 2f;
            ui.StartCoroutine(ui.FishingGameRoutine(fish));
            // Holding the down arrow keeps the aim off the fish, so without the 2 s timeout the
            // catch would not fill.
            Engine.HoldKey(KeyCode.DownArrow, true);
            Engine.Run(115);
            // After 115 steps the game is still running, so the timeout has not ended it as a
            // failure.
            Assert.Equal(FishingUI.STATE.InProgress, ui.state);

            Engine.Run(120);
            Engine.HoldKey(KeyCode.DownArrow, false);
            Assert.Equal(FishingUI.STATE.Success, ui.state);
        }
    }
}
