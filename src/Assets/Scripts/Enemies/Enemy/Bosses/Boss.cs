/*
 * Turns the Enemy on the same object into a boss encounter. Awake links the two components, Start
 * subscribes the death, aggro and destroy handlers, and OnDestroy removes them again. Update polls
 * the enemy's aggro flag every frame: on the first aggro frame it raises the fog wall, registers
 * the boss, starts combat music and shows the health bar; when aggro drops it either tears all of
 * that down (canDeAggro) or respawns the enemy. The static camera distance and active-boss list
 * are shared by every boss. The death coroutines run voice lines, drops, defeat text, saving and
 * control unlock on the configured delays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Enemy))]
public partial class Boss : MonoBehaviour
{
    /// <summary>
    /// Filled from the same object in Awake when it is not assigned in the Inspector, and given a
    /// back-reference to this boss.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    public Enemy enemy;

    public bool skipCutscene;
    public bool stopAreaMusic;
    /// <summary>
    /// Set on every aggro frame; when aggro is lost, its value decides whether Update tears the
    /// fight down or respawns the enemy.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    public bool bossAggroed;

    [BoxGroup("Boss")]
    public string musicEvent;

    [BoxGroup("Boss")]
    [Localized]
    public string bossName;

    [BoxGroup("Boss")]
    public RespawnSpawnPoint spawnPoint;

    [BoxGroup("Boss")]
    public float delayBeforeVisuals;

    [BoxGroup("Boss")]
    public bool skipHealingPlayerOnDeath;

    [BoxGroup("Boss")]
    public bool dontStopMusicOnDeath;

    [BoxGroup("Fog Wall")]
    public Transform fogWall;

    [BoxGroup("Fog Wall")]
    public Transform preExistingFogwall;

    [BoxGroup("Fog Wall")]
    public bool maintainFogWallOnEnd;

    public bool spawnHealthBarAutomatically;
    public bool showDefeatText;

    /// <summary>
    /// Guards the one-time fight setup in Update. It is cleared on every non-aggro frame and by
    /// TestDeAggro, so the next aggro frame runs the setup again.
    /// </summary>
    [ReadOnly, SerializeField]
    public bool spawnedFogWall;

    /// <summary>
    /// Shared by all bosses, so the last write wins. Activating a fog wall sets it to
    /// extraCameraDistance, and disabling one or de-aggroing sets it to 0.
    /// </summary>
    public static float currentExtraDistance;

    [BoxGroup("Aggro")]
    public bool canDeAggro;

    [BoxGroup("Aggro")]
    public bool enableChaseTimeout;
    public float extraCameraDistance;

    /// <summary>
    /// Created in the static constructor. AddActiveBoss checks Contains first, so a boss appears at
    /// most once.
    /// </summary>
    public static List<Boss> currentActiveBosses;
    public List<GameObject> enableOnKill;
    public bool enableFogWallInDemo;
    /// <summary>
    /// Countdown in seconds that canDeAggro bosses use to space out TestDeAggro checks. It restarts
    /// at 10 after each check.
    /// </summary>
    public float deAggroTick;

    [BoxGroup("Death Behavior")]
    public bool overrideDeathBehavior;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public CutsceneContent deathCutscene;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public bool vanishBeforeDeathCutscene;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public bool blockPlayerInteractDuringDeath;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public float delayBeforeDeathVO;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public string deathVOIndex;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public float delayBeforePollutionScoured;

    [BoxGroup("Death Behavior"), ShowIf("showPreChatterDrops")]
    public float delayBeforeDrops;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public float delayBeforePostDeathChatter;

    [BoxGroup("Death Behavior"), ShowIf("showPostChatterDrops")]
    public float delayBeforePostChatterDrops;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public string postDeathChatterIndex;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public float delayBeforeEnablingInteract;

    [BoxGroup("Death Behavior"), ShowIf("overrideDeathBehavior")]
    public bool spawnDropsAfterChatter;

    [BoxGroup("Boss")]
    public bool hasAchievement;
    [BoxGroup("Save Data")]
    public ProgressReaderBase.ChoiceEnum seenChoice;
    [BoxGroup("Save Data")]
    public ProgressReaderBase.ChoiceEnum choice;

    /// <summary>
    /// Always the opposite of showPostChatterDrops. For example, overriding death behavior with a
    /// chatter index gives false here and true there, and not overriding gives true here and false
    /// there.
    /// </summary>
    public bool showPreChatterDrops
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (!this.overrideDeathBehavior)
            {
                return true;
            }
            return (this.postDeathChatterIndex == "");
        }
    }

    public bool showPostChatterDrops
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (this.overrideDeathBehavior && this.postDeathChatterIndex != "");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
        return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Enemy GetEnemy()
    {
        return this.enemy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        this.enemy ??= this.GetComponent<Enemy>();
        this.enemy.bossScript = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Removes the same three handlers Start added. The fog wall and active-boss list are
        // cleaned up even when the enemy reference is gone.
        if (this.enemy != null)
        {
            this.enemy.DeathEvent?.RemoveListener(this.TestEnemyDied);
            this.onAggroTriggered -= this.TestAggroTriggered;
            this.enemy.entityDestroyed -= this.TestEnemyDestroyed;
        }
        this.DisableFogWall();
        this.RemoveActiveBoss();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        this.TestAggroChanged();
        if (this.enemy.aggro)
        {
            // One-time setup for this aggro period. AddActiveBoss ignores duplicates, and
            // ActivateFogWall does nothing while another wall is active.
            if (!this.spawnedFogWall)
            {
                this.bossAggroed = true;
                this.spawnedFogWall = true;
                this.ActivateFogWall();
                this.AddActiveBoss();
                if (this.stopAreaMusic)
                {
                    AudioManager.StopAreaMusic();
                }
                this.StartMusic();
                this.TrySpawnHealthBar();
            }
            this.bossAggroed = true;
            if (this.canDeAggro)
            {
                this.deAggroTick -= Time.deltaTime;
                // Once the countdown has run out, Random.Range(0, 100) returns 0 to 99, so 51 to
                // 99 pass: a 49 in 100 chance per frame. TestDeAggro then clears spawnedFogWall
                // only when the player is more than 10 units away, which reruns the setup block on
                // the next aggro frame.
                if (this.deAggroTick < 0f && Random.Range(0, 100) > 50)
                {
                    this.deAggroTick = 10f;
                    this.TestDeAggro();
                    return;
                }
            }
        }
        else
        {
            if (this.bossAggroed)
            {
                // A boss that can de-aggro ends the fight: music stops and unpauses, the camera
                // distance resets, the wall drops and the boss leaves the active list. bossAggroed
                // is left set here.
                if (this.canDeAggro)
                {
                    AudioManager.StopCombatMusic();
                    Boss.currentExtraDistance = 0f;
                    AudioManager.SetMusicPaused(false);
                    this.DisableFogWall();
                    this.RemoveActiveBoss();
                }
                else
                {
                    // bossAggroed is cleared only when this aggro period had run its setup; the
                    // enemy is respawned either way.
                    if (this.spawnedFogWall)
                    {
                        this.bossAggroed = false;
                    }
                    this.enemy.Respawn();
                }
            }
            // Cleared on every non-aggro frame, so a later aggro runs the setup block again.
            this.spawnedFogWall = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestEnemyDestroyed(Entity e)
    {
        this.DisableFogWall();
        this.RemoveActiveBoss();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        (this.enemy.DeathEvent ??= new UnityEvent<Enemy>()).AddListener(this.TestEnemyDied);
        this.onAggroTriggered += this.TestAggroTriggered;
        this.enemy.entityDestroyed += this.TestEnemyDestroyed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void TestAggroTriggered(Enemy e)
    {
        // The fog wall is raised here only when the cutscene is not skipped. Update raises it on
        // the first aggro frame in any case.
        if (e.aggro && !this.skipCutscene)
        {
            this.ActivateFogWall();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartMusic()
    {
        // Combat music is skipped when dontStopMusicOnDeath is set.
        if (!this.dontStopMusicOnDeath)
        {
            AudioManager.StartCombatMusic(this.musicEvent);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddActiveBoss()
    {
        if (!Boss.currentActiveBosses.Contains(this))
        {
            Boss.currentActiveBosses.Add(this);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveActiveBoss()
    {
        Boss.currentActiveBosses.Remove(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ActivateFogWall()
    {
        // Only one extruding fog wall may be active across bosses. A pre-existing wall still sets
        // the shared camera distance, even when no wall of its own is extruded.
        if (!(this.fogWall == null) && !Boss.IsFogWallActive())
        {
            this.fogWall.GetComponent<FogWall>().canExtrude = true;
            this.fogWall.GetComponent<FogWall>().StartExtrude(10f);
            Boss.currentExtraDistance = this.extraCameraDistance;
        }
        if (this.preExistingFogwall != null)
        {
            Boss.currentExtraDistance = this.extraCameraDistance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestDeAggro()
    {
        // A boss is treated as left behind when the player is more than 10 world units from it.
        if (Vector3.Distance(Player.instance.transform.position, this.enemy.transform.position) > 10f)
        {
            this.spawnedFogWall = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrySpawnHealthBar()
    {
        // The Steam "BossFight" achievement is set whenever a flagged boss runs its aggro setup.
        // The health bar additionally needs automatic spawning, no MinimumEnemyHealth component,
        // no open debug console and an existing GUI manager.
        if (this.hasAchievement)
        {
            Steamworks.SteamUserStats.SetAchievement("BossFight");
        }
        if (this.spawnHealthBarAutomatically && this.enemy.GetComponent<MinimumEnemyHealth>() == null && !Toolbox.instance.inDebugConsole && GUIManager.instance != null)
        {
            GUIManager.instance.HUD.SpawnBossHealthBar(this.enemy);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeAggro()
    {
        this.enemy.aggro = false;
        Boss.currentExtraDistance = 0f;
        // Combat music is left playing while a loading screen is loading; every other step always
        // runs.
        if (LoadingScreen.instance == null || !LoadingScreen.instance._loading)
        {
            AudioManager.StopCombatMusic();
        }
        this.spawnedFogWall = false;
        this.bossAggroed = false;
        this.DisableFogWall();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual IEnumerator DieRoutine()
    {
        yield return new WaitForSeconds(this.delayBeforePollutionScoured);
        // After the delay, only bosses with no fog wall of either kind report their defeat,
        // de-aggro and cut the music immediately.
        if (this.fogWall == null && this.preExistingFogwall == null)
        {
            if (BossFightManager.instance != null)
            {
                BossFightManager.instance.DefeatBoss();
            }
            this.DeAggro();
            AudioManager.StopCombatMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisableFogWall()
    {
        // An owned fog wall stops extruding and returns early, so the pre-existing wall is checked
        // only when there is no owned wall. Both paths reset the shared camera distance.
        if (this.fogWall != null)
        {
            this.fogWall.GetComponent<FogWall>().canExtrude = false;
            this.fogWall.GetComponent<FogWall>().StopExtrude();
            Boss.currentExtraDistance = 0f;
            return;
        }
        if (this.preExistingFogwall != null)
        {
            Boss.currentExtraDistance = 0f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual IEnumerator DieVisualsRoutine()
    {
        // The ambience parameter is set only when the ambience instance is valid. It is set before
        // the delay; the visuals start after it.
        if (AudioManager.ambienceInstance.isValid())
        {
            AudioManager.ambienceInstance.setParameterByName("2DAmbienceState", 0f);
        }
        yield return new WaitForSeconds(this.delayBeforeVisuals);
        if (this.stopAreaMusic)
        {
            AudioManager.StopAmbience();
        }
        this.StartVisuals();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DieVisuallyRoutine()
    {
        // The music and banter below run only when FMOD reports at least one bank loaded; drops,
        // voice lines and unlocking still run without banks.
        bool banksLoaded = (FMODUnity.RuntimeManager.StudioSystem.getBankCount(out int num) == FMOD.RESULT.OK && num != 0);
        if (banksLoaded)
        {
            AudioManager.StartCombatMusic(this.musicEvent);
        }
        // Waits one frame before the timed steps, so every delay below counts from the frame after
        // the music starts.
        yield return null;
        yield return new WaitForSeconds(this.delayBeforeDeathVO);
        if (banksLoaded && this.enemy.GetComponent<BossBanter>() != null)
        {
            this.enemy.GetComponent<BossBanter>().TestBossDied(null);
        }
        // Waits are relative: with delayBeforeDeathVO 1 and delayBeforeDrops 3, banter plays at
        // about 1 s and drops spawn at about 3 s.
        yield return new WaitForSeconds(this.delayBeforeDrops - this.delayBeforeDeathVO);
        if (!this.spawnDropsAfterChatter)
        {
            if (this.enemy != null)
            {
                this.enemy.SpawnDrops();
            }
        }
        if (this.deathVOIndex != "")
        {
            this.PlayFightVO(this.deathVOIndex);
        }
        // delayBeforePollutionScoured is waited in full after the drops, not measured from the
        // start of the routine.
        yield return new WaitForSeconds(this.delayBeforePollutionScoured);
        if (this.showPreChatterDrops)
        {
            this.HandleShowDefeatText();
        }
        // An empty chatter index takes this ending path, which finishes the fight here and stops
        // with yield break.
        if (this.postDeathChatterIndex == "")
        {
            if (this.spawnDropsAfterChatter)
            {
                if (this.enemy != null)
                {
                    this.enemy.SpawnDrops();
                }
            }
            yield return new WaitForSeconds(this.delayBeforeEnablingInteract);
            this.enemy.DisableEntityColliders();
            if (this.showDefeatText)
            {
                Steamworks.SteamUserStats.SetAchievement(this.bossName);
            }
            yield return new WaitForEndOfFrame();
            if (!this.maintainFogWallOnEnd)
            {
                this.DisableFogWall();
            }
            if (!this.skipHealingPlayerOnDeath)
            {
                Player.instance.HealFull();
            }
            this.StartCoroutine(this.SaveProgress());
            // In this branch the chatter index is empty, so showPreChatterDrops is true and the
            // pre-and-post term is false. The test therefore unlocks controls only when death
            // behavior is not overridden and a player exists.
            if ((!(this.overrideDeathBehavior & this.showPreChatterDrops) || (this.showPreChatterDrops && this.showPostChatterDrops)) && Player.instance != null)
            {
                Player.instance.controlsLocked = false;
            }
            this.enemy.SetSaveDataOnDeath();
            BossFightManager bossFightManager = BossFightManager.instance;
            if (bossFightManager != null)
            {
                bossFightManager.DefeatBoss();
            }
            if (!this.canDeAggro && this.fogWall != null)
            {
                this.fogWall.GetComponent<FogWall>().StopExtrude();
            }
            yield break;
        }
        // The remaining steps run only when there is post-death chatter. Its delay is reduced by
        // the pollution delay already waited: chatter delay 5 with pollution delay 2 waits 3 more
        // seconds.
        yield return new WaitForSeconds(this.delayBeforePostDeathChatter - this.delayBeforePollutionScoured);
        if (!this.spawnDropsAfterChatter)
        {
            if (this.enemy != null)
            {
                this.enemy.SpawnDrops();
            }
        }
        if (this.postDeathChatterIndex != "")
        {
            this.PlayFightVO(this.postDeathChatterIndex);
        }
        yield return new WaitForSeconds(this.delayBeforeEnablingInteract);
        if (this.showPreChatterDrops)
        {
            this.HandleShowDefeatText();
        }
        if (this.spawnDropsAfterChatter)
        {
            if (this.enemy != null)
            {
                this.enemy.SpawnDrops();
            }
        }
        yield return new WaitForEndOfFrame();
        if (Player.instance != null)
        {
            Player.instance.controlsLocked = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Boss()
    {
        // Runs once per type, before any boss uses the shared list.
        Boss.currentActiveBosses = new List<Boss>();
    }
}
