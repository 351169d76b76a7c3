/*
 * Checks enemy behaviour in scenes built by hand: the AI state machine and its requirements,
 * aggro, damage rules, the attacks and moves of single enemies, bosses and encounters. Enemies are
 * made inactive, like a prefab, and given AI states as disabled child components listed in
 * aiStates. They are activated only once p_startingState and their other fields are set, and
 * Engine steps the scene after that. Hit builds damage from Player.instance, so every test that
 * uses it makes a player first. The constructor installs a GameManager and an EventManager for
 * each test, and Dispose clears the player, the game manager and Boss.currentActiveBosses.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EnemyTests : LoopTest, System.IDisposable
    {
        // the scene's game manager (vision layers, save file) and player are singletons: set here, cleared after each test
        public EnemyTests()
        {
            // The GameManager component is added while its object is inactive, so it does not
            // start up on its own, and the instance is assigned here by hand.
            var gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            EventManager.instance = null;  // the last test's, destroyed by the reset
            new GameObject("EventManager").AddComponent<EventManager>();
        }
        /// <summary>
        /// Boss.currentActiveBosses is a static list, so without this Clear a boss added by the
        /// fight test would still be listed in later tests.
        /// </summary>
        public void Dispose() { GameManager.instance = null; Player.instance = null; Boss.currentActiveBosses.Clear(); }

        /// <summary>
        /// Makes the player at a position, tagged Player, with a ground detector child and a
        /// capsule but no Rigidbody. Tests that need the player to set off triggers add a kinematic
        /// Rigidbody themselves. The camera gets a CameraController but no Camera.
        /// </summary>
        static Player NewPlayer(Vector3 at)
        {
            new GameObject("Camera").AddComponent<CameraController>();
            var go = new GameObject("Player");
            go.tag = "Player";
            go.transform.position = at;
            new GameObject("Ground").AddComponent<GroundDetector>().transform.SetParent(go.transform);
            go.AddComponent<CapsuleCollider>();
            return go.AddComponent<Player>();
        }

        // an enemy as its prefab is built: inactive until its fields are set
        static T NewEnemy<T>(GameObject go = null) where T : Enemy
        {
            // A GameObject may be passed in, such as one from Engine.NewPrefab that will serve as
            // a prefab; otherwise a new one is made. Either way it is deactivated first, so the
            // components below start up only when the caller activates it.
            go ??= new GameObject("Enemy");
            go.SetActive(false);
            go.AddComponent<Animator>();
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            new GameObject("Model").AddComponent<SkinnedMeshRenderer>().transform.SetParent(go.transform);
            var e = go.AddComponent<T>();
            e.stats = ScriptableObject.CreateInstance<EnemyStats>();
            // Health starts at 10 in both fields, and this is the baseline that the damage tests
            // count down from.
            e.startingHealth = e._health = 10f;
            return e;
        }

        static S AddState<S>(Enemy e, string name) where S : AIState
        {
            // Adds a state of type S on its own child object, disabled, and points it at its enemy
            // through _e. A null aiStates becomes a one-element array; otherwise Append builds a
            // new array with the state at the end, so states keep the order they were added in.
            var go = new GameObject(name);
            go.transform.SetParent(e.transform);
            var s = go.AddComponent<S>();
            s.enabled = false;
            s._e = e;
            s.name = name;
            e.aiStates = e.aiStates == null ? new AIState[] { s } : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(e.aiStates, s));
            return s;
        }

        // Idle checks Melee's distance requirement (0..3 from the target) and falls back to Chase
        static Enemy NewMeleeCrab(out AIState melee, out AIState chase)
        {
            var e = NewEnemy<Enemy>();
            var idle = AddState<AIState>(e, "Idle");
            melee = AddState<AIState>(e, "Melee");
            chase = AddState<AIState>(e, "Chase");
            // The requirement sits on Melee's object, and listing it in idle._ers is what ties
            // Melee to Idle. With the enemy at the origin, a player at z 2 is within the 3 of
            // maxDistance, and a player at z 10 is not.
            var near = melee.gameObject.AddComponent<DistanceFromTargetRequirement>();
            near.maxDistance = 3f;
            idle._ers = new AIStateValidityCheck[] { near };
            idle.nextState = chase;
            // The enemy is activated only after p_startingState is set, so it begins in Idle.
            e.p_startingState = idle;
            e.gameObject.SetActive(true);
            return e;
        }

        /// <summary>
        /// Damage from Player.instance to the target, with null as the third argument. Callers must
        /// have made a player first.
        /// </summary>
        static HitEvent Hit(Entity target, float damage) => new HitEvent(Player.instance, target, null) { damage = damage };

        // the AI leaves its state for the one whose requirement the target meets.
        [Fact]
        public void AIState_enters_the_state_whose_requirement_the_player_meets()
        {
            NewPlayer(new Vector3(0, 0, 2));
            var e = NewMeleeCrab(out var melee, out _);
            // The player is 2 units away, so it meets Melee's requirement. After 5 steps Melee
            // must be active and entered exactly once, which shows it was not re-entered.
            Engine.Run(5);
            Assert.Same(melee, e.activeAIState);
            Assert.Equal(1, melee.timesEntered);
        }

        [Fact]
        public void AIState_falls_back_to_its_next_state_when_no_requirement_is_met()
        {
            // At z 10 the player is outside the 3-unit range, so Idle falls back to its nextState,
            // Chase.
            NewPlayer(new Vector3(0, 0, 10));
            var e = NewMeleeCrab(out _, out var chase);
            Engine.Run(5);
            Assert.Same(chase, e.activeAIState);
        }

        [Fact]
        public void AIState_picks_only_among_weighted_transitions_with_weight()
        {
            NewPlayer(new Vector3(0, 0, 10));
            var e = NewEnemy<Enemy>();
            var idle = AddState<AIState>(e, "Idle");
            var a = AddState<AIState>(e, "A");
            var b = AddState<AIState>(e, "B");
            // With RandomOnExit and weights of 0 and 3, B holds all the weight, so any pick must
            // land on B and never on A.
            idle.transitionType = AIState.TRANSITIONTYPE.RandomOnExit;
            idle.possibleNextStates = new[] { new WeightedStateTransition { state = a, weight = 0 }, new WeightedStateTransition { state = b, weight = 3 } };
            e.p_startingState = idle;
            e.gameObject.SetActive(true);
            Engine.Run(5);
            Assert.Same(b, e.activeAIState);
        }

        // a Lunge its idle picks by a requirement before the enemy has turned on anyone has no target: it is left for
        // its next state, with nothing thrown.
        [Fact]
        public void MeleeAttackState_entered_without_a_target_is_left_for_its_next_state()
        {
            NewPlayer(new Vector3(0, 0, 10));
            var e = NewEnemy<Enemy>();
            var idle = AddState<AIState>(e, "Idle");
            var lunge = AddState<MeleeAttackState>(e, "Lunge");
            var ready = lunge.gameObject.AddComponent<CooldownRequirement>();
            ready.cooldown = 5f;
            var near = lunge.gameObject.AddComponent<DistanceFromTargetRequirement>();
            near.maxDistance = 3f;
            // Idle's _ers lists only the CooldownRequirement on Lunge's object, so Idle can pick
            // Lunge without checking the player's distance, while Lunge's own _ers holds the
            // 3-unit distance check. The player at z 10 is out of that range and the enemy was
            // never made to aggro, so Lunge is entered without a target.
            idle._ers = new AIStateValidityCheck[] { ready };
            lunge._ers = new AIStateValidityCheck[] { near };
            lunge.nextState = idle;
            e.p_startingState = idle;
            int thrown = 0;
            // Every exception logged while the scene runs is counted, so the test fails on
            // anything thrown inside Lunge, not only on a wrong final state.
            Application.logMessageReceived += (m, t, type) => thrown += type == LogType.Exception ? 1 : 0;
            e.gameObject.SetActive(true);
            Engine.Run(10);
            Assert.True(lunge.timesEntered > 0);
            Assert.Same(idle, e.activeAIState);
            Assert.Equal(0, thrown);
        }

        // Idle (random exit) nominates Enraged through the requirement on it
        static Enemy NewEnragingCrab<C>(out C check, out AIState idle, out AIState enraged) where C : AIStateValidityCheck
        {
            NewPlayer(new Vector3(0, 0, 10));
            var e = NewEnemy<Enemy>();
            idle = AddState<AIState>(e, "Idle");
            enraged = AddState<AIState>(e, "Enraged");
            // The check goes on Enraged's object and is the only entry in idle._ers. Each test
            // therefore controls entry to Enraged through that one requirement's fields, which it
            // sets after this returns but before the next step.
            check = enraged.gameObject.AddComponent<C>();
            idle._ers = new AIStateValidityCheck[] { check };
            idle.transitionType = AIState.TRANSITIONTYPE.RandomOnExit;
            idle.smartWeights = true;
            e.p_startingState = idle;
            e.gameObject.SetActive(true);
            return e;
        }

        [Fact]
        public void HPPercentageRequirement_lets_a_state_in_only_below_its_percentage()
        {
            var e = NewEnragingCrab<HPPercentageRequirement>(out var hurt, out var idle, out var enraged);
            // Health 10, with a percentage of 0.5 and below required. After 4 damage the health is
            // 6, or 60%, so Enraged stays out. 2 more leave 4, or 40%, which is below half, so
            // Enraged comes in.
            hurt.percentage = 0.5f;
            hurt.requireBelowPercentage = true;
            e.TakeDamage(Hit(e, 4f));
            Engine.Run(10);
            Assert.Same(idle, e.activeAIState);
            e.TakeDamage(Hit(e, 2f));
            Engine.Run(3);
            Assert.Same(enraged, e.activeAIState);
        }

        [Fact]
        public void CooldownRequirement_keeps_a_state_out_until_it_has_cooled_down()
        {
            var e = NewEnragingCrab<CooldownRequirement>(out var cooldown, out var idle, out var enraged);
            // currentCooldown starts at 0.5 of a 2-second cooldown. Idle must hold for the first
            // 20 steps, and Enraged must come in by step 40.
            cooldown.cooldown = 2f;
            cooldown.currentCooldown = 0.5f;
            Engine.Run(20);
            Assert.Same(idle, e.activeAIState);
            Engine.Run(20);
            Assert.Same(enraged, e.activeAIState);
            Assert.True(cooldown.currentCooldown > 1.5f);   // entering restarts it
        }

        [Fact]
        public void AngleFromTargetRequirement_lets_a_state_in_only_near_its_preferred_angle_from_the_player()
        {
            var e = NewEnragingCrab<AngleFromTargetRequirement>(out var angle, out var idle, out var enraged);
            // The enemy at the origin faces +z, straight at the player at z 10, which is 180
            // degrees from the preferred angle. Turned to a yaw of 190, it has the player 170
            // degrees from its forward, which is 10 off 180 and inside the 30 allowed.
            angle.preferredAngle = 180f;
            angle.maxAngleDifference = 30f;
            Engine.Run(10);
            Assert.Same(idle, e.activeAIState);
            e.transform.rotation = Quaternion.Euler(0f, 190f, 0f);
            Engine.Run(3);
            Assert.Same(enraged, e.activeAIState);
        }

        // the player walking into its aggro trigger alerts the enemy after its alert delay.
        [Fact]
        public void EnemyAggroTrigger_aggroes_its_enemy_when_the_player_enters()
        {
            var player = NewPlayer(new Vector3(0, 0, 20));
            // Unity sends trigger events only when one of the two colliders has a Rigidbody. The
            // zone has none, so the player gets a kinematic one.
            player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            var e = NewEnemy<Enemy>();
            // With secondsUntilAlerted at 0.5, entering the zone must not aggro the enemy at once.
            // Ten steps after the player moves in it must still be calm, and 30 steps later it
            // must be aggroed.
            e.stats.behavior.secondsUntilAlerted = 0.5f;
            e.gameObject.SetActive(true);
            var zone = new GameObject("AggroZone");
            zone.AddComponent<SphereCollider>().isTrigger = true;
            ((SphereCollider)zone.GetComponent<Collider>()).radius = 5f;
            zone.AddComponent<EnemyAggroTrigger>().enemy = e;
            Engine.Run(5);
            Assert.False(e.aggro);

            player.transform.position = new Vector3(0, 0, 2);
            Engine.Run(10);
            Assert.False(e.aggro);
            Engine.Run(30);
            Assert.True(e.aggro);
        }

        // an idle enemy that sees the player in front of it runs its aggro state, which hands over to the next.
        [Fact]
        public void IdleState_that_sees_the_player_in_front_runs_its_aggro_state()
        {
            NewPlayer(new Vector3(0, 0, 5));
            var e = NewEnemy<Enemy>();
            // The player stands 5 units straight ahead, inside a visual aggro angle of 90. An
            // empty patrol route and skipAggroAnimation leave Idle nothing to do but notice the
            // player. Alerted's only exit, with weight 1, is Chase, so ending in Chase shows that
            // Idle ran Alerted and that Alerted handed over.
            e.stats.visualAggroAngle = 90f;
            var idle = AddState<IdleState>(e, "Idle");
            idle.patrolRouteNodes = new System.Collections.Generic.List<Transform>();
            idle.skipAggroAnimation = true;
            var alerted = AddState<AIState>(e, "Alerted");
            var chase = AddState<AIState>(e, "Chase");
            alerted.transitionType = AIState.TRANSITIONTYPE.RandomOnExit;
            alerted.possibleNextStates = new[] { new WeightedStateTransition { state = chase, weight = 1 } };
            idle.aggroState = alerted;
            e.p_startingState = idle;
            e.gameObject.SetActive(true);
            Engine.Run(10);
            Assert.Same(chase, e.activeAIState);
        }

        [Fact]
        public void Enemy_that_is_invincible_takes_no_damage()
        {
            NewPlayer(new Vector3(0, 0, 2));
            var e = NewMeleeCrab(out _, out _);
            Engine.Run(2);
            // MakeInvincible(1f) comes just before a 20-damage hit, which is twice the enemy's
            // health. TakeDamage must return false, and the enemy must stay alive.
            e.MakeInvincible(1f);
            Assert.False(e.TakeDamage(Hit(e, 20f)));
            Assert.False(e.dead);
        }

        // a big crystal broken by a hit on its breakable spot drops its umami crystal, then is gone
        [Fact]
        public void BigCrystal_broken_drops_its_umami_crystal_then_is_gone()
        {
            NewPlayer(new Vector3(0, 0, 2));
            var crystal = NewEnemy<BigCrystal>();
            crystal.breakParticle = new GameObject("Break");
            var geode = new GameObject("Geode");
            geode.SetActive(false);
            // The geode object is inactive, and its object is set as the stats' geodeToUse.
            crystal.stats.umamiGhost.geodeToUse = geode.AddComponent<UmamiGeode>().gameObject;
            crystal.gameObject.SetActive(true);
            Engine.Run(2);

            // The hit goes through RegisterHitEvent, tagged BREAKABLE. 30 steps later an
            // UmamiGeode must be found under the GameManager, with inactive ones included by the
            // true flag, and the crystal must be destroyed.
            crystal.RegisterHitEvent(new HitEvent(Player.instance, crystal, null) { hitboxTag = HitboxTag.BREAKABLE });
            Engine.Run(30);

            Assert.NotNull(GameManager.instance.GetComponentInChildren<UmamiGeode>(true));
            Assert.True(crystal == null);
        }

        // an enemy held at a minimum health (a fight that must not end yet) takes a blow bigger than its health
        // above that minimum: it is left at the minimum, alive.
        [Fact]
        public void MinimumEnemyHealth_keeps_the_enemy_at_its_minimum()
        {
            NewPlayer(new Vector3(0, 0, 2));
            var e = NewMeleeCrab(out _, out _);
            var go = new GameObject("MinimumHealth");
            // Its object is kept inactive while min.e and minimumHealth are set. An 8-damage hit
            // on 10 health would leave 2, but the minimum of 5 must hold the health at 5.
            go.SetActive(false);
            var min = go.AddComponent<MinimumEnemyHealth>();
            min.e = e;
            min.minimumHealth = 5;
            go.SetActive(true);
            Engine.Run(2);
            e.RegisterHitEvent(Hit(e, 8f));
            Engine.Run(3);
            Assert.Equal(5f, e.health);
            Assert.False(e.dead);
        }

        // an aggroed crab's chase walks it on the ground to the player, where Idle lets Melee in.
        [Fact]
        public void ChaseState_walks_the_crab_on_the_ground_to_melee_range()
        {
            // A 100 by 1 by 100 box at the origin has its top at y 0.5, where the enemy starts, 12
            // units from the player. Moving at 4 with a start delay of 0.2, the enemy must come
            // within Melee's 3 units in 240 steps while its height stays at 0.5 to two decimals.
            new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            NewPlayer(new Vector3(0, 1.5f, 0)).gameObject.AddComponent<Rigidbody>().isKinematic = true;
            var e = NewEnemy<Enemy>();
            e.stats.movement.defaultMoveSpeed = 4f;
            e.stats.behavior.timeForgetAggroTarget = 5f;
            var idle = AddState<AIState>(e, "Idle");
            var melee = AddState<AIState>(e, "Melee");
            var chase = AddState<ChaseState>(e, "Chase");
            melee.gameObject.AddComponent<DistanceFromTargetRequirement>().maxDistance = 3f;
            // idle._ers takes every check on Melee's object, and here that is only the distance
            // check.
            idle._ers = melee.GetComponents<AIStateValidityCheck>();
            idle.nextState = chase;
            // Chase returns to Idle both as nextState and as idleState, so Idle's distance check
            // keeps running as the crab closes in.
            chase.nextState = chase.idleState = idle;
            chase.delayBeforeStart = 0.2f;
            e.p_startingState = idle;
            e.transform.position = new Vector3(0, 0.5f, 12f);
            e.gameObject.SetActive(true);
            e.aggro = true;

            Engine.Run(240);
            Assert.Same(melee, e.activeAIState);
            Assert.Equal(0.5f, e.transform.position.y, 2);
        }

        // a pistol shrimp on procedural legs under its body, armed with its bullet prefab and the point it fires from
        static PistolShrimp NewShrimp()
        {
            var shrimp = NewEnemy<PistolShrimp>();
            var legs = shrimp.gameObject.AddComponent<ProceduralLegController>();
            legs.character = shrimp;
            // The model's transform is both the body and the lookTiltTransform for the legs, and
            // the leg targets hang under their own child object.
            legs.body = legs.lookTiltTransform = shrimp.GetComponentInChildren<SkinnedMeshRenderer>(true).transform;
            legs.legTargetHolder = new GameObject("LegTargets");
            legs.legTargetHolder.transform.SetParent(shrimp.transform);
            var bullet = Engine.NewPrefab("Bullet");
            bullet.AddComponent<Rigidbody>().useGravity = false;
            bullet.AddComponent<SphereCollider>().isTrigger = true;
            // The bullet prefab has no gravity and a trigger collider. bulletSpawnPoint is the
            // shrimp itself, so shots start from its position.
            shrimp.arrow = bullet.AddComponent<ProjectileEntity>();
            shrimp.bulletSpeed = 20f;
            shrimp.bulletSpawnPoint = shrimp.transform;
            shrimp.gameObject.AddComponent<EnemyView>();
            shrimp.gameObject.SetActive(true);
            return shrimp;
        }

        // the pistol shrimp's attack frame fires a shot at the player.
        [Fact]
        public void PistolShrimp_fires_a_shot_at_the_player_on_its_attack_frame()
        {
            NewPlayer(new Vector3(0, 0, 10));
            var shrimp = NewShrimp();
            Engine.Run(2);

            shrimp.AnimationTrigger((int)AnimationTriggerBroadcaster.EventType.Attack);  // its animation's attack event
            // FindObjectOfType returns the shot just fired. It must belong to the shrimp and move
            // along +z at nearly the bulletSpeed of 20, since the player is straight ahead at z
            // 10.
            var fired = Object.FindObjectOfType<ProjectileEntity>();
            Assert.NotNull(fired);
            Assert.Same(shrimp, fired.bulletOwner);
            Assert.True(fired.rb.velocity.z > 19f, $"v = {fired.rb.velocity}");
        }

        [Fact]
        public void PistolShrimp_that_is_dead_does_not_fire()
        {
            NewPlayer(new Vector3(0, 0, 10));
            var shrimp = NewShrimp();
            Engine.Run(2);
            // Die comes before the attack frame, and after that frame no ProjectileEntity may be
            // found.
            shrimp.Die(Hit(shrimp, 100f));
            shrimp.AnimationTrigger((int)AnimationTriggerBroadcaster.EventType.Attack);
            Assert.Null(Object.FindObjectOfType<ProjectileEntity>());
        }

        // the bleached seahorse's hop right frame pushes it to its right, its hop left frame to its left.
        [Fact]
        public void BleachedSeahorse_hops_to_the_side_its_hop_frame_names()
        {
            var seahorse = NewEnemy<BleachedSeahorse>();
            seahorse.gameObject.SetActive(true);

            // Trigger 1 must push along +x and trigger 2 along -x. The velocity is zeroed between
            // them, so the sign of the second comes from its own frame alone.
            seahorse.AnimationTrigger(1);
            Assert.True(seahorse.rb.velocity.x > 0f, $"v = {seahorse.rb.velocity}");
            seahorse.rb.velocity = Vector3.zero;
            seahorse.AnimationTrigger(2);
            Assert.True(seahorse.rb.velocity.x < 0f, $"v = {seahorse.rb.velocity}");
        }

        // Pagurus hiding turns off the hurtbox of the point the player holds on by; revealed again, it turns it back on.
        [Fact]
        public void Pagurus_grab_point_is_off_while_it_hides_and_on_once_revealed()
        {
            var pagurus = NewEnemy<Pagurus>();
            pagurus.grabPoint = new GameObject("GrabPoint").transform;
            pagurus.grabPoint.SetParent(pagurus.transform);
            var hurtbox = pagurus.grabPoint.gameObject.AddComponent<Hurtbox>();
            pagurus.gameObject.SetActive(true);
            pagurus.aggro = true;

            // aggro is set before Hide, and the hurtbox is checked straight after each call with
            // no step in between.
            pagurus.Hide();
            Assert.False(hurtbox.hurtboxActive);
            pagurus.Reveal(pagurus.transform.position);
            Assert.True(hurtbox.hurtboxActive);
        }

        // the silence brand crab's beam aims at the player standing still, while the crab's own agent moves sideways.
        [Fact]
        public void SilenceBrandCrab_moving_aims_its_beam_at_the_player_standing_still()
        {
            NewPlayer(new Vector3(0, 0, 10));
            new GameObject("Formation").AddComponent<NavmeshFormation>();
            var crab = NewEnemy<SilenceBrandCrab>();
            Transform Part(string name)
            {
                var t = new GameObject(name).transform;
                t.SetParent(crab.transform);
                return t;
            }
            // Each part made by Part is a child of the crab, and only laserRaycastTransform is
            // left unparented.
            crab.laserRaycastTransform = new GameObject("Laser").transform;
            crab.beamAimTransform = Part("BeamAim");
            crab.beamAimForwardTransform = Part("BeamAimForward");
            crab.armAimTransform = Part("ArmAim");
            crab.leftEye = Part("LeftEye");
            crab.rightEye = Part("RightEye");
            crab.beamL = Part("BeamL");
            crab.beamR = Part("BeamR");
            crab.beamL.gameObject.AddComponent<Beam>();
            crab.beamR.gameObject.AddComponent<Beam>();
            crab.state = Character.CHARACTERSTATE.Rattled;
            crab.gameObject.SetActive(true);
            // The crab starts Rattled. Its agent gets zero acceleration and a velocity of 6 along
            // x, across the line to the player at z 10.
            crab.agent.acceleration = 0f;
            crab.agent.velocity = new Vector3(6f, 0f, 0f);
            Engine.Run(60);

            var toPlayer = Player.instance.transform.position - crab.beamAimTransform.position;
            // y is zeroed so that only the horizontal direction to the player is compared. The
            // beam's aim must be within 5 degrees of that direction after 60 steps.
            toPlayer.y = 0f;
            Assert.True(Vector3.Angle(crab.beamAimTransform.forward, toPlayer) < 5f, $"aim {crab.beamAimTransform.forward}");
        }

        // The Praya Dubia boss's summon frame calls in its eight crabs one a second; its raise frame opens it to hits.
        [Fact]
        public void PrayaDubia_summons_its_crabs_on_its_spawn_frame_and_raises_on_its_raise_frame()
        {
            NewPlayer(new Vector3(0, 0, 30));
            new GameObject("PrayaEnviroRenderers");
            // The minion is built on a prefab named Rangoon, activated, and then given to the boss
            // in its enemies list. The boss's renderer gets two materials, and the boss gets a
            // ParticleSystem.
            var minion = NewEnemy<Enemy>(Engine.NewPrefab("Rangoon"));
            minion.gameObject.SetActive(true);
            var boss = NewEnemy<PrayaDubia>();
            boss.transform.SetParent(new GameObject("Arena").transform);
            boss.myMMR = boss.GetComponentInChildren<SkinnedMeshRenderer>(true);
            boss.myMMR.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
            boss.myPart = new GameObject("Part").AddComponent<ParticleSystem>();
            boss.enemies = new System.Collections.Generic.List<Enemy> { minion };
            boss.gameObject.SetActive(true);
            Engine.Run(2);

            boss.AnimationTrigger(0);
            Engine.Run(60 * 8);
            // After trigger 0 and 480 steps, the number of active Enemy objects that
            // FindObjectsOfType returns, less one, must be 8.
            Assert.Equal(8, Object.FindObjectsOfType<Enemy>().Length - 1);

            boss.AnimationTrigger(2);
            Assert.True(boss.vulnerable && boss.raised);
            // Trigger 2 must leave the boss both vulnerable and raised, with raisedMat as its
            // renderer's first material, which is what sharedMaterial returns.
            Assert.Same(boss.raisedMat, boss.myMMR.sharedMaterial);
        }

        // the crystal crab's summon grows a crystal from its prefab at the spot, which shatters after its lifetime;
        // the prefab stays, so the next summon grows one again.
        [Fact]
        public void CrystalCrab_summon_grows_a_crystal_that_shatters_and_the_next_summon_grows_another()
        {
            NewPlayer(new Vector3(0, 0, 10));
            var crab = NewEnemy<CrystalCrab>();
            crab.crystalSummon = Engine.NewPrefab("Crystal");
            crab.crystalBreakParticle = Engine.NewPrefab("CrystalBreak");
            crab.crystalLifetime = new Vector2(0.5f, 0.5f);
            crab.gameObject.SetActive(true);
            Engine.Run(2);

            crab.SummonCrystal(new Vector3(2f, 0f, 3f));
            // The summon must produce a copy named Crystal(Clone), the name Unity gives to
            // instantiated objects, exactly at the spot passed in.
            var crystal = GameObject.Find("Crystal(Clone)");
            Assert.NotNull(crystal);
            Assert.Equal(new Vector3(2f, 0f, 3f), crystal.transform.position);

            // crystalLifetime has 0.5 in both components. 40 steps later the copy must be
            // destroyed while the prefab reference survives, so the second summon still finds
            // something to copy.
            Engine.Run(40);
            Assert.True(crystal == null);
            Assert.True(crab.crystalSummon != null);
            crab.SummonCrystal(new Vector3(-2f, 0f, 3f));
            Assert.NotNull(GameObject.Find("Crystal(Clone)"));
        }

        static Boss NewBoss(out FogWall fog)
        {
            // The Boss is added to the same object as the plain Enemy it wraps, and it is given a
            // FogWall. The object stays inactive, so callers can set more fields before they
            // activate it.
            var e = NewEnemy<Enemy>();
            var boss = e.gameObject.AddComponent<Boss>();
            boss.enemy = e;
            fog = new GameObject("FogWall").AddComponent<FogWall>();
            boss.fogWall = fog.transform;
            return boss;
        }

        // a boss that can't de-aggro whose fight is dropped (the crab died) starts over: back at its spawn, healed, calm.
        [Fact]
        public void Boss_whose_fight_is_dropped_respawns_healed_at_its_spawn()
        {
            NewPlayer(new Vector3(0, 0, 5));
            var boss = NewBoss(out _);
            boss.gameObject.SetActive(true);
            // The boss spawns at the origin and is aggroed, then hurt from 10 health to 6 and
            // moved to (3, 0, 0). Dropping aggro must put it back at the origin with 10 health and
            // leave aggro off.
            boss.enemy.aggro = true;
            Engine.Run(3);
            boss.enemy.TakeDamage(Hit(boss.enemy, 4f));
            boss.transform.position = new Vector3(3, 0, 0);
            Engine.Run(3);

            boss.enemy.aggro = false;
            Engine.Run(3);
            Assert.Equal(Vector3.zero, boss.transform.position);
            Assert.Equal(10f, boss.enemy.health);
            Assert.False(boss.enemy.aggro);
        }

        // below its HP threshold the boss leaves phase one for phase two.
        [Fact]
        public void EnterStateAtHPPercentage_moves_the_boss_to_its_next_phase()
        {
            NewPlayer(new Vector3(0, 0, 5));
            var boss = NewBoss(out _);
            var e = boss.enemy;
            var phase1 = AddState<AIState>(e, "Phase1");
            var phase2 = AddState<AIState>(e, "Phase2");
            // The requirement on Phase2's object gets the enemy and a percentage of 0.5. 4 damage
            // leaves 6, above half, so Phase1 stays. 2 more leave 4, so Phase2 takes over and
            // Phase1 must be disabled.
            var at = phase2.gameObject.AddComponent<EnterStateAtHPPercentage>();
            at.percentage = 0.5f;
            at.character = e;
            e.p_startingState = phase1;
            boss.gameObject.SetActive(true);
            Engine.Run(3);
            e.TakeDamage(Hit(e, 4f));
            Engine.Run(3);
            Assert.Same(phase1, e.activeAIState);

            e.TakeDamage(Hit(e, 2f));
            Engine.Run(3);
            Assert.Same(phase2, e.activeAIState);
            Assert.False(phase1.enabled);
        }

        // a once-only progress flag on a state is set when the enemy enters that state, after other states before it.
        [Fact]
        public void SetProgressBoolOnEntry_set_once_sets_its_flag_when_its_state_is_entered_after_another()
        {
            // A fresh CrabFile from NewGameInitial becomes the active save before the enemy
            // starts.
            GameManager.instance.activeCrabfile = ScriptableObject.CreateInstance<CrabFile>();
            GameManager.instance.activeCrabfile.NewGameInitial();
            var e = NewEnemy<Enemy>();
            var idle = AddState<AIState>(e, "Idle");
            var seen = AddState<AIState>(e, "Seen");
            var set = seen.gameObject.AddComponent<SetProgressBoolOnEntry>();
            set.progressChoice = new ProgressReaderBase.ChoiceEnum { shallowsChoice = ProgressData.ShallowsProgress.RangoonChase };
            set.setOnce = true;
            e.p_startingState = idle;
            e.gameObject.SetActive(true);
            Engine.Run(3);

            // TransitionStates is called directly from Idle to Seen, and the flag is read from
            // SaveDataMgr.data straight afterwards.
            e.TransitionStates(idle, seen);
            Assert.True(SaveDataMgr.data[ProgressData.ShallowsProgress.RangoonChase].unlocked);
        }

        // aggro starts the boss fight (the fog wall rises, the boss is an active boss); its defeat ends the fight,
        // lowers the fog wall and sets its story progress.
        [Fact]
        public void Boss_fight_starts_on_aggro_and_its_defeat_lowers_the_fog_wall_and_sets_its_progress()
        {
            // The same fresh save is set up as in the previous test, so CheckChoice reads from a
            // new game.
            GameManager.instance.activeCrabfile = ScriptableObject.CreateInstance<CrabFile>();
            GameManager.instance.activeCrabfile.NewGameInitial();
            var player = NewPlayer(new Vector3(0, 0, 5));
            var boss = NewBoss(out var fog);
            boss.postDeathChatterIndex = "";
            boss.choice = new ProgressReaderBase.ChoiceEnum { constant = "BossBeaten" };
            boss.gameObject.SetActive(true);
            Engine.Run(3);
            Assert.False(boss.bossAggroed);
            Assert.False(fog.extruding);

            boss.enemy.aggro = true;
            Engine.Run(3);
            Assert.True(boss.bossAggroed);
            Assert.True(fog.extruding);
            Assert.Contains(boss, Boss.currentActiveBosses);

            // 50 damage is far above the 10 health, so one hit defeats the boss. After 10 steps it
            // must be Dead, the fog wall must no longer be extruding, and CheckChoice must report
            // 1 for its choice.
            boss.enemy.TakeDamage(Hit(boss.enemy, 50f));
            Engine.Run(10);
            Assert.Equal(Character.CHARACTERSTATE.Dead, boss.state);
            Assert.False(fog.extruding);
            Assert.Equal(1, ProgressManager.Instance.CheckChoice(boss.choice));
        }

        // the encounter spawns its enemies at their spawn points, respawns them fresh, and ends once they are all dead.
        [Fact]
        public void Encounter_spawns_its_enemies_and_ends_when_they_are_dead()
        {
            NewPlayer(new Vector3(0, 0, 30));
            var prefab = NewEnemy<Enemy>(Engine.NewPrefab("Crab"));
            prefab.gameObject.SetActive(true);
            // The prefab is active with _health 0, yet spawned enemies must report 10, so each
            // spawn starts at full health instead of the prefab's current value.
            prefab._health = 0f;
            var data = ScriptableObject.CreateInstance<EncounterData>();
            data.enemySpawns = new[]
            {
                new EncounterData.Spawn { enemyPrefab = prefab, position = new Vector3(3, 0, 0) },
                new EncounterData.Spawn { enemyPrefab = prefab, position = new Vector3(-3, 0, 0) },
            };
            var go = new GameObject("Encounter");
            go.SetActive(false);
            var encounter = go.AddComponent<Encounter>();
            encounter.encounter = data;
            // The encounter reports its end through interact.onInteract, which is counted in
            // ended.
            encounter.interact = go.AddComponent<InteractableEntity>();
            int ended = 0;
            encounter.interact.onInteract.AddListener(() => ended++);
            go.SetActive(true);
            Engine.Run(2);
            // Activating the encounter must spawn both enemies within two steps.
            Assert.Equal(2, encounter.spawnedEnemies.Count);
            var old = encounter.spawnedEnemies[0];

            // SpawnHere must destroy the two enemies spawned at start-up, which old == null
            // detects through Unity's equality, and spawn two new ones, the first at (3, 0, 0).
            encounter.SpawnHere();
            Engine.Run(2);
            Assert.True(old == null);
            Assert.Equal(2, encounter.spawnedEnemies.Count);
            var first = encounter.spawnedEnemies[0];
            var second = encounter.spawnedEnemies[1];
            Assert.Equal(new Vector3(3, 0, 0), first.transform.position);
            Assert.Equal(10f, first.health);

            // 10 damage kills each spawn at 10 health. Killing only the first must not end the
            // encounter. Killing the second must end it exactly once and leave spawnedEnemies
            // empty.
            first.TakeDamage(Hit(first, 10f));
            Engine.Run(2);
            Assert.Equal(0, ended);
            second.TakeDamage(Hit(second, 10f));
            Engine.Run(2);
            Assert.Equal(1, ended);
            Assert.Empty(encounter.spawnedEnemies);
        }
    }
}
