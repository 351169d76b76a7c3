using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public partial class Boss : MonoBehaviour
{
    [ReadOnly]
    [SerializeField]
    public Enemy enemy;

    public bool skipCutscene;
    public bool stopAreaMusic;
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

    [ReadOnly, SerializeField]
    public bool spawnedFogWall;

    public static float currentExtraDistance;

    [BoxGroup("Aggro")]
    public bool canDeAggro;

    [BoxGroup("Aggro")]
    public bool enableChaseTimeout;
    public float extraCameraDistance;

    public static List<Boss> currentActiveBosses;
    public List<GameObject> enableOnKill;
    public bool enableFogWallInDemo;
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
        return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (this.enemy != null)
        {
            this.enemy.hp.entityDied -= this.TestEnemyDied;
            this.enemy.aggroStateChanged -= this.TestAggroTriggered;
            this.enemy.entityDestroyed -= this.TestEnemyDestroyed;
        }
        this.DisableFogWall();
        this.RemoveActiveBoss();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (this.enemy.aggroState == Enemy.AggroState.Aggroed)
        {
            if (!this.spawnedFogWall)
            {
                this.bossAggroed = true;
                this.spawnedFogWall = true;
                this.ActivateFogWall();
                this.AddActiveBoss();
                if (!this.stopAreaMusic)
                {
                    MusicMan.instance.SetState(MusicMan.State.BossBattle, 0.5f, 0f);
                }
                this.StartMusic();
                this.TrySpawnHealthBar();
            }
            this.bossAggroed = true;
            if (this.canDeAggro)
            {
                this.deAggroTick -= Time.deltaTime;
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
                if (this.canDeAggro)
                {
                    MusicMan.instance.nextState = MusicMan.State.Main;
                    RunHandler.DePressurize();
                    MusicMan.instance.area1Amb.Unsubmerged(1f, 0f);
                    this.DisableFogWall();
                    this.RemoveActiveBoss();
                }
                else
                {
                    if (this.spawnedFogWall)
                    {
                        this.bossAggroed = false;
                    }
                    this.enemy.Respawn();
                }
            }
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
        this.enemy.hp.entityDied += this.TestEnemyDied;
        this.enemy.aggroStateChanged += this.TestAggroTriggered;
        this.enemy.entityDestroyed += this.TestEnemyDestroyed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void TestAggroTriggered(Enemy e)
    {
        if (e.aggroState == Enemy.AggroState.Aggroed && !this.skipCutscene)
        {
            this.ActivateFogWall();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartMusic()
    {
        if (!this.dontStopMusicOnDeath)
        {
            MusicMan.instance.Play(this.musicEvent, false, false);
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
        if (Vector3.Distance(ImprovedPlayerController.instance.transform.position, this.enemy.transform.position) > 10f)
        {
            this.spawnedFogWall = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrySpawnHealthBar()
    {
        if (Achievements.instance != null && this.hasAchievement)
        {
            SteamAchievements.SetAchievement("BossFight");
        }
        if (this.spawnHealthBarAutomatically && !this.enemy.hp.undyingMode && !Toolbox.instance.inDebugConsole)
        {
            BossHealthbar.Spawn(this.bossName, "", this.enemy.id);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeAggro()
    {
        this.enemy.RemoveAggro();
        Boss.currentExtraDistance = 0f;
        if (StaticSceneTransitionUI.instance == null)
        {
            MusicMan.instance.SetState(MusicMan.State.Main, 0.5f, 5f);
        }
        this.spawnedFogWall = false;
        this.bossAggroed = false;
        this.DisableFogWall();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual IEnumerator DieRoutine()
    {
        yield return new WaitForSeconds(this.delayBeforePollutionScoured);
        if (this.fogWall == null && this.preExistingFogwall == null)
        {
            if (SceneGraph.instance != null)
            {
                SceneGraph.instance.HandleSceneCompleted();
            }
            this.DeAggro();
            MusicMan.instance.SetState(MusicMan.State.Main, 0f, 0f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisableFogWall()
    {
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
        if (MusicMan.instance.ambOverride)
        {
            MusicMan.instance.ambOverride = false;
            TimelineParameterController timelineParameterController = MusicMan.instance.ambA as TimelineParameterController;
            if (timelineParameterController != null)
            {
                timelineParameterController.SetGlobalBool("2DAmbienceState", false);
            }
            TimelineParameterController timelineParameterController2 = MusicMan.instance.ambB as TimelineParameterController;
            if (timelineParameterController2 != null)
            {
                timelineParameterController2.SetGlobalBool("2DAmbienceState", false);
            }
        }
        yield return new WaitForSeconds(this.delayBeforeVisuals);
        if (this.stopAreaMusic && MusicMan.instance != null)
        {
            MusicMan.instance.area1Amb.Stop();
        }
        this.StartVisuals();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DieVisuallyRoutine()
    {
        bool banksLoaded = (FMODUnity.RuntimeManager.StudioSystem.getBankCount(out int num) == FMOD.RESULT.OK && num != 0);
        if (banksLoaded)
        {
            MusicMan.instance.Play(this.musicEvent, false, false);
        }
        yield return null;
        yield return new WaitForSeconds(this.delayBeforeDeathVO);
        if (banksLoaded && MusicMan.instance != null)
        {
            VOHandler.PlayLocalizedFightCompleteVO();
        }
        yield return new WaitForSeconds(this.delayBeforeDrops - this.delayBeforeDeathVO);
        if (!this.spawnDropsAfterChatter)
        {
            DropItemsOnDeath component = this.enemy.GetComponent<DropItemsOnDeath>();
            if (component != null)
            {
                component.DropItems();
            }
        }
        if (this.deathVOIndex != "")
        {
            this.StartCoroutine(VOHandler.PlaySpecificFightVO(this.deathVOIndex, this.musicEvent));
        }
        yield return new WaitForSeconds(this.delayBeforePollutionScoured);
        if (this.showPreChatterDrops)
        {
            this.HandleShowDefeatText();
        }
        if (this.postDeathChatterIndex != "")
        {
            if (this.spawnDropsAfterChatter)
            {
                DropItemsOnDeath component2 = this.enemy.GetComponent<DropItemsOnDeath>();
                if (component2 != null)
                {
                    component2.DropItems();
                }
            }
            yield return new WaitForSeconds(this.delayBeforeEnablingInteract);
            this.enemy.entityModelCollider.HandleDisableEntity();
            if (this.showDefeatText)
            {
                MasterAchievementHandler.FightCompleted(this.enemy.id);
            }
            yield return new WaitForEndOfFrame();
            if (!this.maintainFogWallOnEnd)
            {
                this.DisableFogWall();
            }
            if (!this.skipHealingPlayerOnDeath)
            {
                ImprovedPlayerController.GetCurrent().HealFull();
            }
            this.StartCoroutine(this.SaveProgress());
            if ((!(this.overrideDeathBehavior & this.showPreChatterDrops) || (this.showPreChatterDrops && this.showPostChatterDrops)) && ImprovedPlayerController.instance != null)
            {
                ImprovedPlayerController.instance.candidateStateApplicator.EnableTransitions();
            }
            EnemyDeathRunSave.Start();
            StaticSceneTransitionUI staticSceneTransitionUI = OfflineTransitionUI.GetCurrent();
            if (staticSceneTransitionUI == null)
            {
                staticSceneTransitionUI = RunHandler.GetCurrent();
            }
            staticSceneTransitionUI.StartBossDrops();
            if (!this.canDeAggro && this.fogWall != null)
            {
                this.StartCoroutine(DustMote.PushAway(this.fogWall.position, 100f, 18f));
            }
            yield break;
        }
        yield return new WaitForSeconds(this.delayBeforePostDeathChatter - this.delayBeforePollutionScoured);
        if (!this.spawnDropsAfterChatter)
        {
            DropItemsOnDeath component3 = this.enemy.GetComponent<DropItemsOnDeath>();
            if (component3 != null)
            {
                component3.DropItems();
            }
        }
        if (this.postDeathChatterIndex != "")
        {
            this.StartCoroutine(VOHandler.PlaySpecificFightVO(this.postDeathChatterIndex, this.musicEvent));
        }
        yield return new WaitForSeconds(this.delayBeforeEnablingInteract);
        if (this.showPreChatterDrops)
        {
            this.HandleShowDefeatText();
        }
        if (this.spawnDropsAfterChatter)
        {
            DropItemsOnDeath component4 = this.enemy.GetComponent<DropItemsOnDeath>();
            if (component4 != null)
            {
                component4.DropItems();
            }
        }
        yield return new WaitForEndOfFrame();
        if (ImprovedPlayerController.instance != null)
        {
            ImprovedPlayerController.instance.candidateStateApplicator.EnableTransitions();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Boss()
    {
        Boss.currentActiveBosses = new List<Boss>();
    }
}
