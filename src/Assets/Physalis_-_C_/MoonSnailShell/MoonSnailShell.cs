using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Serialization;

[ExecuteInEditMode]
public class MoonSnailShell : InteractableEntity
{
    public const string emitColorString = "_EmitColor";
    public const string dissolveString = "_Dissolve";

    [BoxGroup("Level Design")]
    public LoadingZone loadZone;

    //visuals
    [BoxGroup("Tech")]
    public bool glowing = false;
    [BoxGroup("Tech")]
    public Animator anim;
    [BoxGroup("Tech")]
    public Transform playerSpawnTransform;
    [BoxGroup("Tech")]
    public Transform cutsceneCameraTransform;
    [BoxGroup("Tech")]
    public EntityView view;
    [BoxGroup("Tech")]
    public ParticleSystem particles;
    [BoxGroup("Tech")]
    public Light glowLight;
    [BoxGroup("Tech")]
    public float lightIntensity;


    public ProgressReaderBase reader;

    [BoxGroup("Demo")]
    public bool disableForDemo;


    [BoxGroup("Level Design")]
    [ReadOnly]
    [FormerlySerializedAs("mssData")]
    public MSSCollectable mssCollectable;

    [ColorUsage(false, true)]
    public Color currentColor;
    public float currentDissolve;

    public GameObject inactiveCollider;

    [BoxGroup("Narrative")]
    public string chatter;

    public UnityEvent triggerAfterActivation;

    public bool doNotPlayMagicLoop = false;

    public bool debugActive;

    public static List<MoonSnailShell> currentShells;

    public enum ShellType { NORMAL }
    public ShellType typeOfShell;
    public int mssNumber;
    public string nameID;

    public MoonSnailShell() { }

    public WorldPoint worldPoint;

    //the record of a shell the player was placed at in a level
    public MoonSnailShell(PlayerLocationData location, WorldPoint worldPoint)
    {
        mssNumber = location.mssIndex;
        this.worldPoint = worldPoint;
    }

    [HideInInspector]
    public override string GetInteractVerb()
    {
        return base.GetInteractVerb();
    }

    public Transform loadInCameraTransform;

    public virtual bool active
    {
        get
        {
            return reader != null && reader.isRead;
        }
    }

    public AreaZone areaZone
    {
        get
        {
            if (_az == null)
            {
                _az = GetComponentInParent<AreaZone>();
            }

            return _az;
        }
    }

    public AreaZone _az;

    public override void Awake()
    {
        base.Awake();

        if (currentShells == null)
            currentShells = new List<MoonSnailShell>();

        if (Application.isEditor)
        {
            currentShells.Clear();
        }

        currentShells.Add(this);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    [ButtonAttribute()]
    public void UpdateActive()
    {
        if (glowing != active)
            SetActivatedEffects(active);
    }

    public bool playingLoop = false;
    public bool runningKinematicFailSafe = false;

    public override void OnDisable()
    {
        base.OnDisable();

        if (Application.isEditor)
        {
            currentShells.Clear();
        }
        else
        {
            if (currentShells != null && currentShells.Contains(this))
            {
                currentShells.Remove(this);
            }
        }

    }

    public override void Start()
    {
        base.Start();

        if (reader == null)
        {
            reader = GetComponentInChildren<ProgressReaderBase>();
        }

        if (loadZone == null)
        {
            loadZone = GetComponentInChildren<LoadingZone>();
        }
        else
        {
            loadZone.gameObject.SetActive(active);
        }

        SetActivatedEffects(active);

        if (Badge.InDemo && disableForDemo)
        {
            gameObject.SetActive(false);
        }

        if (active && playingLoop == false)
        {
            if (!doNotPlayMagicLoop)
                FmodManager.StartLoopOneShot(FmodEvents.instance.mssActiveLoop, gameObject);

            playingLoop = true;
        }
    }

    public override void Interact()
    {
        var instructions = GetComponentInChildren<InstructionsPrompt>();

        if (instructions != null)
        {
            instructions.FinishTrigger();
        }

        Activate();

        FmodManager.DoOneShot(FmodEvents.instance.restInMSS, gameObject);
    }

    public void Update()
    {
        if (Application.isPlaying)
        {
            UpdateKinematicFailSafe();
        }
    }

    public void Activate(bool skipAnimation = false)
    {
        gameObject.SetActive(true);
        StartCoroutine(ActivateRoutine(skipAnimation));
    }

    public IEnumerator ActivateIEnum()
    {
        yield return ActivateRoutine();
    }

    [ButtonAttribute]
    public void ForceMSSActive()
    {
    }

    public virtual IEnumerator ActivateRoutine(bool skipAnimation = false)
    {
        FmodManager.StopLoopOneShot(FmodEvents.instance.mssActiveLoop, gameObject);
        reader.Read();

        GlobalAchievementManager.AddProgress("MSS_USED");

        if (skipAnimation)
        {
            SnapCamera();
        }
        else
        {

            anim.Play("shellTransition");
            ShellCamera.Activate(loadInCameraTransform);
            FmodManager.DoOneShot(FmodEvents.instance.enterMSSShell, gameObject);
            yield return new WaitForSeconds(4f);
        }

        yield return TeleportHere();

        if (mssCollectable.level is Level.level1_Tutorial)
        {
            Transform t = AreaK.TryGetAreaTransform(AreaK.AreaName.Ice);
            if (t != null && t.gameObject.activeInHierarchy == false)
            {
                t.gameObject.SetActive(true);
            }
        }

        FmodManager.StartLoopOneShot(FmodEvents.instance.mssActiveLoop, gameObject);

        triggerAfterActivation.Invoke();
        RailFlying.DisableIfActive();
    }

    public IEnumerator TeleportHere()
    {
        PlayerSpawnManager.SpawnPlayer(playerSpawnTransform);
        yield return new WaitForSeconds(1f);

    }

    [ContextMenu("Spawn")]
    public void SpawnPlayer(bool w = false)
    {
        PlayerSpawnManager.SpawnPlayer(this);
    }

    public void EnsureLoadzoneActive()
    {
        if (loadZone == null)
            return;

        if (active && loadZone.gameObject.activeSelf == false)
            loadZone.gameObject.SetActive(true);
    }

    public void UpdateKinematicFailSafe()
    {
        if (runningKinematicFailSafe)
            return;

        if (reader == null)
            return;

        if (reader.isRead == false)
            return;

        if (PlayerSpawnManager.player == null)
            return;

        if (PlayerSpawnManager.player.isInShell == true)
            return;

        View v = PlayerSpawnManager.view;

        if (!v.view == true)
            return;

        if (v.view.transform.parent != null && v.view.transform.parent.name == "World")
            return;

        RopeMoveReference.ResetAnyZiplines();
    }

    [SerializeField]
    [ReadOnly]
    public bool activating = false;

    public static bool playingMSSMusic = false;
    public GameObject activeMssFmodEmitter = null;

    public IEnumerator ExitRoutine()
    {
        PlayerSpawnManager.RespawnSystem.SetSpawn(PlayerSpawnManager.instance.mainSpawn);
        PlayerSpawnManager.RespawnSystem.Spawn();
        
        yield return new WaitForSeconds(1);

        anim.Play("shellExit");
        yield return null;
        AreaZone.instance.PlayMusic();


        bool cutScene = false;
        float cutSceneLength = 5;

        if (cutScene)
        {
            anim.Play("shellTransition");
            ShellCamera.Activate(cutsceneCameraTransform);
        }

        yield return new WaitForSeconds(cutSceneLength);

        if (cutScene)
            ShellCamera.Deactivate();

    }

    public void Rest()
    {
        PlayerSpawnManager.SpawnPlayer(this);
    }

    public static void StaticRest()
    {
        if (Ins.Badge.MSSAmount <= 0)
        {
            return;
        }
        else if (Ins.Badge.MSSAmount == 1)
        {
            if (Application.isEditor == false)
                return;

            Ins.Badge.GetAllMSS()[0].Rest();
        }
        else if (Ins.Badge.MSSAmount == 2)
        {
            if (currentShells == null)
            {
                return;
            }

            for (int i = 0; i < currentShells.Count; i++)
            {
                if (currentShells[i].active == true)
                {
                    currentShells[i].Rest();
                }
            }

        }
    }

    public IEnumerator StartGlowRoutineStartGlowRoutine()
    {
        float angle = 0;

        float speed = 7f;
        Vector3 startingPos = glowLight.transform.localPosition;

        while (glowLight.intensity < lightIntensity * 8)
        {
            glowLight.intensity += 5 * Time.deltaTime * lightIntensity;

            if (lightIntensity > 0)
            {
                angle += speed * Time.deltaTime;

                float x = Mathf.Sin(angle);
                float z = Mathf.Cos(angle);

                glowLight.transform.localPosition = new Vector3(x, 0, z);

                glowLight.intensity = Mathf.Abs(Mathf.Sin(Time.time)) * lightIntensity;
            }
            yield return null;
        }

        yield return null;
    }

    public void SnapCamera()
    {
        ShellCamera.instance.gameObject.SetActive(true);
        anim.Play("snapShellCamera");
        ShellCamera.Activate(loadInCameraTransform);

        bool failed = true;

        if (failed)
        {
            EnterShell();
        }
    }

    public void EnterShell()
    {
        ReloadGameScene.Request();
    }

    public void EnterShellVisually()
    {
        SnapCamera();
        EnterShell();
    }

    public IEnumerator ReloadGameSceneAndEnter()
    {
        yield return ReloadGameScene.LoadSceneRoutine();
        EnterShell();
    }

    public static string GetLocIndexForLevel(Level level)
    {
        switch (level)
        {
            case Level.level1_Tutorial:
                return "l1";
            case Level.level2_Spire:
                return "l2";
            case Level.level3_Water:
                return "l3";
            case Level.level4_Judgement:
                return "l4";
            case Level.level5_Evil:
                return "l5";
            case Level.level6_End:
                return "l6";
            default:

                return level.ToString();
        }
    }

    public virtual IEnumerator EnterShellRoutine()
    {
        if (Ins.CurrentDimension != Ins.Dimension.Body)
        {
            Ins.CurrentDimension = Ins.Dimension.Body;

            var player = PlayerSpawnManager.player;
            AudioSource.PlayClipAtPoint(player.fussDie, player.transform.position);
            AttackManager.MobileKill(10, player.transform.position, Element.Neutral);

            yield return null;

            string locationKey = GetLocIndexForLevel(mssCollectable.level != Level.none ? mssCollectable.level : Level.none);

            yield return 0;

            if (Opt.i.showShellerPopup)
            {
                Opt.i.showShellerPopup = false;

                if (Application.isEditor == false)
                    Opt.i.Save();

                var x = new UI.CheckQuick("ui_TeleportHere", SettingType.None, delegate { }, "You just tried to use a MSS to enter a dream! The MSS party member that brought you into the dream is still working on exorcising you from " + DisplayPlayerName.instance.returnPlayerName() + "'s body. Of course, as he completes an admirable job getting you out, " + DisplayPlayerName.instance.returnPlayerName() + " may panic, and you may be stuck in the dream for a period of time, regardless of how 'stable' they are at first. Exorcism can be done at any time, so be sure you're okay with the specific location you're hatching into! Mayor Badge is not responsible for damages to the MSS party members, or to any incidental party members that may accompany you on your journey.");
            }

            DomainExample.SetActive(false, true);
            ScreenFader.ScreenFade(Color.white, 4);
        }

        string spawnAchievementKey = "MSS_SPAWN" + mssCollectable.ID;

        if (GlobalAchievementManager.GetProgress(spawnAchievementKey) == 0)
        {
            GlobalAchievementManager.AddProgress(spawnAchievementKey);
        }

        yield return null;
    }

    public virtual void OnShellEnterEnd()
    {
        ShellCamera.Deactivate(1f);

        if (ReloadGameScene.instance != null)
        {
            ReloadGameScene.instance.StartCoroutine(activateUIRoutine());
        }

        AchievementProgress.AddProgress("MSS_SPAWN");


        Ins.Badge.lastActivatedMSS = this;
        var player = PlayerSpawnManager.player;

        if (player == null)
        {
            return;
        }
        var playerState = Ins.PlayerState;

        FmodManager.StartLoopOneShot(FmodEvents.instance.mssActiveLoop, gameObject);
        FmodManager.DoOneShot(FmodEvents.instance.finaleMimoseSpawnEruptionExplosion, player.gameObject);

        GameObject glob = Instantiate(Resources.Load<GameObject>("SoulGlobExplode"));
        glob.transform.position = player.transform.position;

        Color skyColor = player.playerBody.faceMaterial.GetColor("_EmissionColor") * 1.4f;

        glob.GetComponent<ParticleSystem>().startColor = skyColor;

        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/SFX Heals/PixieFall", transform.position);

        if (player.userDead == true)
        {
            player.userDead = false;
            player.StartCoroutine(playerState.Animate(PlayerState.PlayerAnimState.STANDING, .5f));
        }

        PlayerVoiceOver.instance.PlayChatter();



        AchievementProgress.AddProgress("MSS_SPAWN");
    }

    public bool IsLastActivatedMSS()
    {
        return (Ins.Badge.lastActivatedMSS == this);
    }

    public void SetAsSpawnerMSS()
    {
        PlayerSpawnManager.RespawnSystem.SetSpawn(playerSpawnTransform);
    }

    public IEnumerator ForkFailsafeRoutine()
    {
        var veryFirstParent = Ins.View.view.transform.parent;

        yield return new WaitForSeconds(4);

        if (Ins.View.view.transform.parent != veryFirstParent)
        {

        }
        else
        {
            if (Ins.CurrentDimension != Ins.Dimension.Spirit)
            {
                Ins.View.dreamSpiritBody.FirstChild().position = PlayerSpawnManager.instance.hackMaterializeLocation.position;
                PlayerSpawnManager.SpawnPlayer(PlayerSpawnManager.instance.spiritSpawn);
            }

            PlayerSpawnManager.SpawnPlayer(PlayerSpawnManager.instance.mainSpawn);
        }
    }

    public IEnumerator ShowLoadInCameraRoutine()
    {
        yield return 0;
    }

    public void SetActivatedEffects(bool active)
    {
        if (particles != null)
        {
            if (active)
                particles.Play();
            else
                particles.Stop();
        }

        glowing = active;

        if (active)
        {
            StartCoroutine(StartGlowRoutineStartGlowRoutine());

        }
    }
}
