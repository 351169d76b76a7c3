/*
 * Builds small Unity scenes by hand and steps them with Engine to check combat: hitboxes against
 * enemies and the crab, Voltai's attacks, projectiles, shells being worn, swapped, broken and
 * thrown, shell techs and status effects. xUnit makes a new CombatTests for each test, so the
 * constructor installs fresh managers and Dispose resets Engine and clears the singletons
 * afterwards. The helpers create objects inactive, set their fields, then activate them, so each
 * component starts up with its fields already in place. Hitboxes are built as inactive children
 * one unit in front of their owner, and they only go live when Swing activates them and steps the
 * loop.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    // hits, shells, techs and status effects, in a scene with a camera, the crab and the game's managers.
    public class CombatTests : LoopTest, System.IDisposable
    {
        /// <summary>
        /// Runs before every test. The GameManager object is deactivated before its component is
        /// added, so the component does not start up on its own, and the instance is assigned here
        /// by hand. EventManager.instance is cleared before a new one is made, so no reference from
        /// an earlier test stays in that slot.
        /// </summary>
        public CombatTests()
        {
            var gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            new GameObject("DialogueManager").AddComponent<DialogueManager>();
            EventManager.instance = null;
            new GameObject("EventManager").AddComponent<EventManager>();
        }

        /// <summary>
        /// Runs after every test. Engine.Reset comes first, then all four singletons are nulled, so
        /// the next test's constructor and helpers pick up nothing left over from this one.
        /// </summary>
        public void Dispose()
        {
            Engine.Reset();
            GameManager.instance = null; Player.instance = null; DialogueManager.instance = null; EventManager.instance = null;
        }

        /// <summary>
        /// Creates an object that is inactive, optionally parented, at a local position. Because it
        /// stays inactive, callers can add components and set their fields before any of them start
        /// up, and callers must activate it themselves.
        /// </summary>
        static GameObject Inactive(string name, Transform parent = null, Vector3 at = default)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent);
            go.transform.localPosition = at;
            return go;
        }

        /// <summary>
        /// Builds the crab, with health 10 by default. The camera is tagged MainCamera so
        /// Camera.main can find it. Gravity is off so bodies stay where they are placed.
        /// playerStats and startingHealth are set while the object is inactive, and only then is it
        /// activated.
        /// </summary>
        static Player World(float health = 10f)
        {
            var cam = new GameObject("Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraController>();
            var go = Inactive("Player");
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            new GameObject("Ground").AddComponent<GroundDetector>().transform.SetParent(go.transform);
            var p = go.AddComponent<Player>();
            p.playerStats = ScriptableObject.CreateInstance<PlayerStats>();
            p.startingHealth = health;
            go.SetActive(true);
            return p;
        }

        /// <summary>
        /// Builds an enemy at a world position with the given health. Putting it on Enemy.LAYER is
        /// what lets a claw built with the mask 1 &lt;&lt; Enemy.LAYER reach it. Both
        /// startingHealth and _health take the value, so a 4-damage hit on the default 10 leaves
        /// the 6 that tests assert.
        /// </summary>
        static Enemy NewEnemy(Vector3 at, float health = 10f, bool ally = false)
        {
            var go = Inactive("Enemy", null, at);
            go.layer = Enemy.LAYER;
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<EntityStatusEffects>();
            Inactive("Model", go.transform).AddComponent<SkinnedMeshRenderer>().gameObject.SetActive(true);
            var e = go.AddComponent<Enemy>();
            e.stats = ScriptableObject.CreateInstance<EnemyStats>();
            e.startingHealth = e._health = health;
            e.isAlly = ally;
            go.SetActive(true);
            return e;
        }

        // a hitbox one unit in front of its owner, hitting what stands on the given layers
        static T Claw<T>(Entity owner, float damage, int layers) where T : StaticHitbox
        {
            // One unit forward, with the default box size of 1, makes the claw span z 0.5 to 1.5
            // in front of an unrotated owner. That overlaps a default capsule of radius 0.5
            // standing at z 1.8, which spans 1.3 to 2.3, in the band from 1.3 to 1.5.
            var go = Inactive("Claw", owner.transform, Vector3.forward);
            // includeLayers takes the mask passed in. Tests pass 1 << Enemy.LAYER for enemies
            // only, ~0 for every layer, or 0 for none.
            go.AddComponent<BoxCollider>().includeLayers = layers;
            var hb = go.AddComponent<T>();
            hb.damage = damage;
            // Knockback and hit weight are the same for every claw, so only damage and mask vary
            // between tests.
            hb.knockback = 5f;
            hb.hitWeight = HITWEIGHT.MEDIUM;
            return hb;
        }

        /// <summary>
        /// Builds a shell at a world position with fresh ShellStats and an Engine prefab as its
        /// kintsugiEffect, and activates it last. Gravity is off, so the shell stays where it is
        /// placed unless a test turns gravity back on. It is internal, so other classes in the test
        /// assembly can reach it.
        /// </summary>
        internal static Shell NewShell(Vector3 at)
        {
            var go = Inactive("Shell", null, at);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            var shell = go.AddComponent<Shell>();
            shell.SHELLSTATS = ScriptableObject.CreateInstance<ShellStats>();
            shell.kintsugiEffect = Engine.NewPrefab("Kintsugi");
            go.SetActive(true);
            return shell;
        }

        /// <summary>
        /// Activates a hitbox that was built inactive and steps the loop so that its overlaps are
        /// found and its hits dealt. The default four steps serve the plain hits, and the lethal
        /// test passes ten.
        /// </summary>
        static void Swing(StaticHitbox hb, int frames = 4) { hb.gameObject.SetActive(true); Engine.Run(frames); }

        // the crab's claw hitbox overlaps an enemy: the hit is registered, then dealt as damage and knockback.
        [Fact]
        public void Hitbox_on_the_players_claw_hurts_and_knocks_back_an_enemy_it_overlaps()
        {
            // Two steps let the crab and the enemy start up before the claw appears. The claw's 4
            // damage on the enemy's 10 health leaves 6. The knockback must point along +z, from
            // the crab toward the enemy.
            var player = World();
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f));
            Engine.Run(2);

            Swing(Claw<Hitbox>(player, 4f, 1 << Enemy.LAYER));

            Assert.Equal(6f, enemy.health);
            Assert.True(enemy.velocity.z > 0f, $"knockback {enemy.velocity}");
            Assert.False(enemy.dead);
        }

        // a lethal hit kills the enemy once (a blow to the dead body kills it no more) and stops its AI
        [Fact]
        public void Lethal_hit_kills_the_enemy_once_and_raises_its_death_event()
        {
            var player = World();
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f), 3f);
            int deaths = 0;
            enemy.DeathEvent.AddListener(_ => deaths++);
            Engine.Run(2);

            // A claw dealing 4 damage against health 3 is lethal. The direct TakeDamage afterwards
            // strikes the dead body, so deaths must still be 1, and a disabled NavMeshAgent is how
            // the test sees that the AI has stopped.
            Swing(Claw<Hitbox>(player, 4f, 1 << Enemy.LAYER), 10);
            enemy.TakeDamage(new HitEvent(player, enemy, null) { damage = 4f });
            Engine.Run(3);

            Assert.True(enemy.dead);
            Assert.Equal(Character.CHARACTERSTATE.Dead, enemy.state);
            Assert.Equal(1, deaths);
            Assert.False(enemy.agent.enabled);
        }

        // one swing across three: the enemy is hurt, the ally and the enemy whose hurtbox is off are spared
        [Fact]
        public void Hitbox_spares_allies_and_enemies_whose_hurtbox_is_off()
        {
            var player = World();
            var ally = NewEnemy(new Vector3(1f, 0f, 1.8f), ally: true);
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f));
            var guarded = NewEnemy(new Vector3(-1f, 0f, 1.8f));
            guarded.gameObject.AddComponent<Hurtbox>().hurtboxActive = false;
            Engine.Run(2);

            var claw = Claw<Hitbox>(player, 4f, 1 << Enemy.LAYER);
            // The three enemies stand at x 1, 0 and -1. Widening the claw to 3 across, from x -1.5
            // to 1.5, puts all of them inside it, so only the ally flag and the switched-off
            // Hurtbox can explain why two of them keep their full 10 health.
            claw.GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 1f);
            Swing(claw);

            Assert.Equal(6f, enemy.health);
            Assert.Equal(10f, ally.health);
            Assert.Equal(10f, guarded.health);
        }

        [Fact]
        public void Hitbox_whose_layers_leave_out_the_victim_deals_no_damage()
        {
            var player = World();
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f));
            Engine.Run(2);

            // A mask of 0 covers no layer, and the enemy at the usual overlapping spot must keep
            // its full 10 health.
            Swing(Claw<Hitbox>(player, 4f, 0));

            Assert.Equal(10f, enemy.health);
        }

        // an enemy's claw on the crab: a lethal blow kills it, unless it blocks (the death block saves it)
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Enemy_hitbox_kills_the_player_unless_it_blocks(bool blocking)
        {
            var player = World(5f);
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f));
            // The crab has 5 health and the claw deals 8, so an unblocked hit is lethal. Turning
            // the enemy 180 degrees points its forward, and with it the claw, at the crab at the
            // origin.
            enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            player.blocking = blocking;
            Engine.Run(2);

            Swing(Claw<StaticHitbox>(enemy, 8f, ~0));

            // A blocking crab must stay in its Normal state, not merely stay alive.
            Assert.Equal(!blocking, player.dead);
            Assert.Equal(blocking ? Player.PlayerState.Normal : Player.PlayerState.Dead, player.pState);
        }

        // An inactive Voltai of health 10 at the given spot, its body's hitbox a claw
        static Voltai InactiveVoltai(Vector3 at)
        {
            var go = Inactive("Voltai", null, at);
            go.AddComponent<NavMeshAgent>();
            var voltai = go.AddComponent<Voltai>();
            voltai.stats = ScriptableObject.CreateInstance<EnemyStats>();
            voltai.startingHealth = voltai._health = 10f;
            voltai.healthbarTransform = Inactive("Healthbar", go.transform).transform;
            // BoingBones is added to the claw's own object, so tests reach the body hitbox through
            // boingBones.GetComponent<StaticHitbox>(). That claw deals 1 damage on every layer.
            voltai.boingBones = Claw<StaticHitbox>(voltai, 1f, ~0).gameObject.AddComponent<BoingKit.BoingBones>();
            // plugConductors gets an empty array, and heart is the Voltai's own transform, so both
            // fields hold values without any extra objects.
            voltai.plugConductors = new VoltaiPlug[0];
            voltai.entityCanvas = Inactive("Canvas", go.transform);
            voltai.heart = go.transform;
            return voltai;
        }

        // Voltai's unplug hit carries the cold: the crab it hits is frozen, walking slowed, until it thaws.
        [Fact]
        public void Voltai_unplug_hit_freezes_the_player_until_it_thaws()
        {
            var player = World();
            // World gives the crab neither EntityStatusEffects nor an Animator, so both are added
            // here, after the crab is already active.
            player.gameObject.AddComponent<EntityStatusEffects>();
            player.gameObject.AddComponent<Animator>();
            var voltai = InactiveVoltai(new Vector3(0f, 0f, 1.8f));
            var go = voltai.gameObject;
            go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            // The Voltai is plugged into an appliance that has a plug before it is activated. Both
            // the appliance and the plug stay inactive objects.
            voltai.pluggedAppliance = Inactive("Appliance").AddComponent<VoltaiAppliance>();
            voltai.pluggedAppliance.plug = Inactive("Plug").AddComponent<VoltaiPlug>();
            go.SetActive(true);
            Engine.Run(2);

            // The claw is swung only after Unplug. The crab must be Shocked, with its
            // moveTimeScale below 0.9, straight after that swing.
            voltai.Unplug();
            Swing(voltai.boingBones.GetComponent<StaticHitbox>());
            Assert.True(player.Shocked);
            Assert.True(player.moveTimeScale < 0.9f, $"move time scale {player.moveTimeScale}");

            // 200 more steps must both clear Shocked and bring moveTimeScale back to exactly 1.
            Engine.Run(200);
            Assert.False(player.Shocked);
            Assert.Equal(1f, player.moveTimeScale);
        }

        // Voltai emerging throws out its shells and bursts once: the crab by the burst takes one hit, however many shells.
        [Fact]
        public void Voltai_emerging_with_several_shells_bursts_once_on_the_player()
        {
            var player = World();
            // The Voltai stands 20 units away, far outside the reach of its own body claw, so any
            // hit on the crab can only come from the burst. shellExplosionPosition centres that
            // burst on the crab's transform, with a radius of 3.
            var voltai = InactiveVoltai(new Vector3(0f, 0f, 20f));
            var go = voltai.gameObject;
            voltai.spawnShellSpot = go.transform;
            voltai.shellExplosionPosition = player.transform;
            var shell = NewShell(new Vector3(0f, 0f, 40f));
            shell.gameObject.AddComponent<Animator>();
            // The same shell is listed twice, and spawnShellAmount has 3 in both components, so
            // several shells come out while the health check still expects one hit.
            voltai.shellsThatCanSpawn = new[] { shell, shell };
            voltai.spawnShellAmount = new Vector2(3f, 3f);
            voltai.spawnShellRadius = voltai.spawnShellVelocity = new Vector2(5f, 5f);
            voltai.spawnShellExplosionRadius = 3f;
            voltai.shootGoopSounds = voltai.emergeBurstSounds = new[] { "" };
            go.SetActive(true);
            Engine.Run(2);

            voltai.SpawnShellsOnEmerge();
            Engine.Run(60);
            // From 10 health, exactly 8.5 matches the damage of a single burst, and a burst for
            // each shell would leave less.
            Assert.Equal(8.5f, player.health);
        }

        [Fact]
        public void Projectile_launched_by_an_enemy_flies_into_the_player_and_breaks_on_it()
        {
            var player = World();
            var enemy = NewEnemy(new Vector3(0f, 0f, 10f));
            var prefab = Engine.NewPrefab("Bolt");
            prefab.AddComponent<SphereCollider>().radius = 0.25f;
            prefab.AddComponent<Rigidbody>().useGravity = false;
            var bolt = prefab.AddComponent<ProjectileEntity>();
            bolt.maxRange = 20f;
            bolt.defaultSpeed = 20f;
            // The bolt's hitbox is a 3-damage claw on every layer, moved back to the bolt's
            // centre.
            bolt.hitbox = Claw<Hitbox>(bolt, 3f, ~0);
            bolt.hitbox.transform.localPosition = Vector3.zero;
            bolt.hitbox.gameObject.SetActive(true);
            Engine.Run(2);

            // Fired from z 8 along -z at speed 20 with a range of 20, the bolt reaches the crab at
            // the origin well within its range, and 10 minus 3 leaves 7.
            var shot = ProjectileEntity.Create(bolt, enemy, new Vector3(0f, 0f, 8f), Quaternion.identity, Vector3.back);
            Engine.Run(40);

            Assert.Equal(7f, player.health);
            // shot == null uses Unity's overloaded equality, which is true for a destroyed object
            // even though the C# reference is still set. Assert.Null would not see that.
            Assert.True(shot == null);
        }

        // in a new game, Interact by a shell puts it on the crab's back, and it goes where the crab walks; by another
        // one, that one takes its place and the first drops to the ground, to be picked up again. Nothing throws meanwhile.
        [Fact]
        public void Interact_key_by_a_shell_puts_it_on_the_crab_and_by_another_swaps_it_dropping_the_first()
        {
            // Uses the full new-game setup from MenuTests and records every logged exception, so
            // the final Assert.Empty catches an error from any frame of the pick-up, the walk or
            // the swap.
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            var exceptions = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (m, s, t) =>
            {
                if (t == LogType.Exception) exceptions.Add(m);
            };
            var first = NewShell(player.transform.position + Vector3.forward * 1.5f);
            // Unlike the NewShell default, the first shell falls under gravity.
            first.rb.useGravity = true;
            Engine.Run(2);
            Engine.PressKey(KeyCode.E);
            Engine.Run(2);
            Engine.HoldKey(KeyCode.W, true);
            Engine.Run(30);
            Engine.HoldKey(KeyCode.W, false);
            Assert.Same(first, player.shell);
            Assert.True(first.worn);
            // Holding W for 30 steps must carry the crab past z 1. The worn shell must sit within
            // 0.01 of a point one unit above the crab's position, which shows that it follows the
            // crab.
            Assert.True(player.transform.position.z > 1f);
            Assert.True(Vector3.Distance(player.transform.position + Vector3.up, first.transform.position) < 0.01f, $"shell at {first.transform.position}");

            // The second shell is placed 1.5 ahead of the crab's new position, and a second press
            // of E swaps it in.
            var second = NewShell(player.transform.position + Vector3.forward * 1.5f);
            Engine.Run(2);
            Engine.PressKey(KeyCode.E);
            Engine.Run(60);
            Assert.Same(second, player.shell);
            Assert.False(first.worn);
            Assert.True(first.interactable);
            // The dropped shell must be unparented, interactable again and resting at height 1, to
            // one decimal place.
            Assert.Null(first.transform.parent);
            Assert.Equal(1f, first.transform.position.y, 1);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void Shell_Interact_is_ignored_while_a_dialogue_runs()
        {
            var player = World();
            var shell = NewShell(new Vector3(0f, 0f, 1f));
            // The flag is set before Interact, so the pick-up is refused and the crab's shell
            // stays null.
            DialogueManager.instance.dialogueIsRunning = true;
            Engine.Run(2);

            shell.Interact();

            Assert.Null(player.shell);
        }

        [Fact]
        public void Broken_shell_comes_off_the_player_and_is_destroyed()
        {
            var player = World();
            var shell = NewShell(new Vector3(0f, 0f, 1f));
            Engine.Run(2);
            // Interact first puts the shell on the crab. Die then breaks it with a HitEvent that
            // has no attacker. After 90 steps the crab must be bare and the shell destroyed, which
            // shell == null detects through Unity's equality.
            shell.Interact();

            shell.Die(new HitEvent(null, shell, null));
            Engine.Run(90);

            Assert.Null(player.shell);
            Assert.True(shell == null);
        }

        // an object shown only while the crab wears a shell is hidden while it wears none and shows once it puts one on.
        [Fact]
        public void ToggleBasedOnShell_shown_when_shelled_appears_once_the_crab_puts_on_a_shell()
        {
            World();
            var shell = NewShell(new Vector3(0f, 0f, 1f));
            var go = Inactive("ShownWhenShelled");
            go.AddComponent<ToggleBasedOnShell>().activeWhenShelled = true;
            go.SetActive(true);
            Engine.Run(2);
            // After two steps with no shell, the object has hidden itself. It is then checked
            // straight after Interact, with no step in between, so the toggle must react within
            // the Interact call itself.
            Assert.False(go.activeSelf);

            shell.Interact();
            Assert.True(go.activeSelf);
        }

        [Fact]
        public void Thrown_shell_flies_off_then_comes_to_rest()
        {
            World();
            var shell = NewShell(new Vector3(0f, 0f, 3f));
            Engine.Run(2);

            // BecomeProjectile with (0, 0, 10) sends the shell from z 3 along +z. Ten steps later
            // it must still be a projectile and past z 4, and after 70 more it must have stopped
            // being one and turned kinematic.
            shell.BecomeProjectile(new Vector3(0f, 0f, 10f));
            Engine.Run(10);
            Assert.True(shell.isProjectile);
            Assert.True(shell.transform.position.z > 4f, $"z = {shell.transform.position.z}");

            Engine.Run(70);
            Assert.False(shell.isProjectile);
            Assert.True(shell.rb.isKinematic);
        }

        // in a new game, the shell ability key runs the worn shell's tech through the crab's tech holder: Freeze stuns
        // the enemies in front of the crab, until their stun runs out.
        [Fact]
        public void ShellAbility_key_runs_the_worn_shells_Freeze_that_stuns_the_enemies_in_front_for_a_while()
        {
            MenuTests.ClearSingletons();
            var player = MenuTests.NewGame();
            // The enemy's agent stands it on the ground, its body above its feet
            var enemy = NewEnemy(player.transform.position + new Vector3(0f, -1f, 5f));
            enemy.GetComponent<CapsuleCollider>().center = Vector3.up;
            var shell = NewShell(player.transform.position + Vector3.forward * 1.5f);
            // The shell's stats get an UmamiAttack set to Freeze, and the OnShellAbilityUsed
            // listener records which tech the key ran.
            shell.SHELLSTATS.umamiAbility = ScriptableObject.CreateInstance<UmamiAttack>();
            shell.SHELLSTATS.umamiAbility.shellTech = TechHolder.ShellTech.Freeze;
            TechHolder.ShellTech? used = null;
            EventManager.instance.OnShellAbilityUsed += tech => used = tech;
            Engine.Run(2);
            // E puts the shell on the crab, then Q uses its ability. Two steps later the enemy
            // must be stunned and in the Stunned state, and 160 more steps must end the stun.
            Engine.PressKey(KeyCode.E);
            Engine.Run(2);

            Engine.PressKey(KeyCode.Q);
            Engine.Run(2);
            Assert.True(enemy.stunned);
            Assert.Equal(Character.CHARACTERSTATE.Stunned, enemy.state);
            Assert.Equal(TechHolder.ShellTech.Freeze, used);

            Engine.Run(160);
            Assert.False(enemy.stunned);
        }

        // a hit dealing fear frightens the enemy; the fear wears off after the affliction's time.
        [Fact]
        public void Hit_dealing_fear_frightens_the_enemy_until_it_wears_off()
        {
            var player = World();
            var enemy = NewEnemy(new Vector3(0f, 0f, 1.8f));
            Engine.Run(2);
            // The claw deals 1 damage and carries FEAR with an afflictionDamage of 0.5. The effect
            // must be present straight after the swing and gone 40 steps later.
            var claw = Claw<Hitbox>(player, 1f, 1 << Enemy.LAYER);
            claw.afflictionType = HitEvent.AFFLICTIONTYPE.FEAR;
            claw.afflictionDamage = 0.5f;

            Swing(claw);
            Assert.True(enemy.statusEffects.HasEffectOfType(typeof(FearEffect)));

            Engine.Run(40);
            Assert.False(enemy.statusEffects.HasEffectOfType(typeof(FearEffect)));
        }

        [Fact]
        public void Effect_applied_again_restarts_its_time_instead_of_adding_a_second()
        {
            World();
            // World is called only for the scene it sets up, and the effects under test belong to
            // a bare enemy at the origin.
            var effects = NewEnemy(Vector3.zero).statusEffects;
            Engine.Run(2);

            var fear = effects.AddEffect(HitEvent.AFFLICTIONTYPE.FEAR, 1f);
            Engine.Run(40);
            // Fear of value 1 is added, then added again 40 steps later, and the same instance
            // must come back. It is still the only entry 40 steps after that re-add, and every
            // effect must be gone 30 steps later, which is 70 after the re-add.
            Assert.Same(fear, effects.AddEffect(HitEvent.AFFLICTIONTYPE.FEAR, 1f));
            Engine.Run(40);
            Assert.Single(effects.allEffects);

            Engine.Run(30);
            Assert.Empty(effects.allEffects);
        }
    }
}
