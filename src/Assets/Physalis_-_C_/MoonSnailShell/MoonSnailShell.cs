/*
 * A rest shell whose activation is tracked by a ProgressReaderBase: it counts as active once its
 * reader reports read, and that state drives the particles, the glow coroutine, the load zone and
 * an active audio loop. Interacting reads the reader, plays a transition cutscene or snaps the
 * camera, moves the player to the spawn transform, then heals the player, stores this shell's
 * nameID as the spawn shell, saves and opens the shell menu. A static list of enabled shells lets
 * StaticRest find active ones, and the statics lastActivatedMSS and CurrentDimension hold the last
 * entered shell and whether the player is in body or spirit. Each frame in play mode a check may
 * return the crab through ZipperRoller once this shell has been read.
 */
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

    /// <summary>
    /// Invoked at the end of ActivateRoutine, after the teleport and after the active loop
    /// restarts.
    /// </summary>
    public UnityEvent triggerAfterActivation;

    /// <summary>
    /// Only suppresses the loop started in Start; ActivateRoutine and OnShellEnterEnd still start
    /// it.
    /// </summary>
    public bool doNotPlayMagicLoop = false;

    public bool debugActive;

    /// <summary>
    /// Filled in Awake and emptied in OnDisable; in the editor every Awake clears it first and
    /// every OnDisable clears it fully, so there it holds at most the most recently awakened shell,
    /// while in builds each shell adds and removes only itself.
    /// </summary>
    public static List<MoonSnailShell> currentShells;
    //The shell the player last entered, and whether the player is in their body or in the dream as a spirit
    public static MoonSnailShell lastActivatedMSS;
    // The player entered a shell to rest in it
    public static event System.Action<MoonSnailShell> EnterShellEvent;
    public enum Dimension { Body, Spirit }
    /// <summary>
    /// Set to Body by EnterShellRoutine and read by ForkFailsafeRoutine to decide whether the
    /// player view is moved too.
    /// </summary>
    public static Dimension CurrentDimension;
    public AudioClip fussDie;

    public enum ShellType { NORMAL }
    public ShellType typeOfShell;
    public int mssNumber;
    /// <summary>
    /// Written to the active crab file as currShellName by SetAsSpawnerMSS.
    /// </summary>
    public string nameID;

    public MoonSnailShell() { }

    public WorldPoint worldPoint;

    //The record of a shell the player was placed at in a level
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

    /// <summary>
    /// True only when a reader is assigned and has been read, so a shell with no reader found in
    /// Start never counts as active.
    /// </summary>
    public virtual bool active
    {
        get
        {
            return reader != null && reader.isRead;
        }
    }

    /// <summary>
    /// Lazily caches the AreaZone on this object or a parent; when none exists _az stays null and
    /// the search repeats on every access.
    /// </summary>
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

    /// <summary>
    /// The list is created on first use because it is static and shared by every shell.
    /// </summary>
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

    /// <summary>
    /// Set in Start so the active loop is started at most once there per object.
    /// </summary>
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

    /// <summary>
    /// Finds missing references among children first, because the effects and the loop below depend
    /// on active, which reads the reader.
    /// </summary>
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
            // A load zone assigned in the inspector is shown only while the shell is active; one
            // found among children keeps its current state until EnsureLoadzoneActive runs.
            loadZone.gameObject.SetActive(active);
        }

        SetActivatedEffects(active);

        // Deactivating here runs OnDisable, which takes the shell out of currentShells.
        if (OptionsManager.instance.demoModeEnabled && disableForDemo)
        {
            gameObject.SetActive(false);
        }

        if (active && playingLoop == false)
        {
            if (!doNotPlayMagicLoop)
                FmodManager.StartLoopOneShot(FMODEvents.instance.mssActiveLoop, gameObject);

            playingLoop = true;
        }
    }

    /// <summary>
    /// Activate only starts a coroutine and returns, so Rest, the enter event and the rest sound
    /// all run before the cutscene wait and the teleport finish.
    /// </summary>
    public override void Interact()
    {
        var instructions = GetComponentInChildren<TutorialSidePrompt>();

        if (instructions != null)
        {
            instructions.CompleteEvent();
        }

        Activate();
        Rest();
        EnterShellEvent?.Invoke(this);

        FmodManager.DoOneShot(FMODEvents.instance.restInMSS, gameObject);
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
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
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
        // Stopping the loop first keeps it from playing twice when it is started again at the end.
        FmodManager.StopLoopOneShot(FMODEvents.instance.mssActiveLoop, gameObject);
        // Marks the reader read, which makes active true for this shell from here on.
        reader.Read();

        AchievementManager.AddProgress("MSS_USED");

        if (skipAnimation)
        {
            // SnapCamera also calls EnterShell, which reloads the game scenes.
            SnapCamera();
        }
        else
        {

            anim.Play("shellTransition");
            CameraController.instance.AddCutscene(loadInCameraTransform, 4f, 0f, 0f, false, null);
            FmodManager.DoOneShot(FMODEvents.instance.enterMSSShell, gameObject);
            // The wait matches the 4-second cutscene added just above.
            yield return new WaitForSeconds(4f);
        }

        yield return TeleportHere();

        // In the tutorial level, the "Ice" area is switched on if it exists and is inactive in the
        // hierarchy.
        if (mssCollectable.level is Level.level1_Tutorial)
        {
            Transform t = AreaZone.TryGetAreaTransform("Ice");
            if (t != null && t.gameObject.activeInHierarchy == false)
            {
                t.gameObject.SetActive(true);
            }
        }

        FmodManager.StartLoopOneShot(FMODEvents.instance.mssActiveLoop, gameObject);

        triggerAfterActivation.Invoke();
        // Any rail follower on the player's parents is disabled after the teleport.
        MagRailSplineFollower rail = Player.instance.GetComponentInParent<MagRailSplineFollower>();
        if (rail != null) rail.enabled = false;
    }

    /// <summary>
    /// Moves the player root to the spawn transform at once, then waits 1 second so callers that
    /// yield on it pause too.
    /// </summary>
    public IEnumerator TeleportHere()
    {
        Player.instance.transform.SetPositionAndRotation(playerSpawnTransform.position, playerSpawnTransform.rotation);
        yield return new WaitForSeconds(1f);

    }

    [ContextMenu("Spawn")]
    public void SpawnPlayer(bool w = false)
    {
        StartCoroutine(TeleportHere());
    }

    /// <summary>
    /// Only ever turns the load zone on, never off, and only when the shell is active.
    /// </summary>
    public void EnsureLoadzoneActive()
    {
        if (loadZone == null)
            return;

        if (active && loadZone.gameObject.activeSelf == false)
            loadZone.gameObject.SetActive(true);
    }

    /// <summary>
    /// A chain of guards: ReturnCrab runs only when the reader is read, a player and its view
    /// exist, the shell menu is not open and the view's parent is not named "World"; every active
    /// shell runs this each frame, so several read shells can each call ReturnCrab in the same
    /// frame.
    /// </summary>
    public void UpdateKinematicFailSafe()
    {
        if (runningKinematicFailSafe)
            return;

        if (reader == null)
            return;

        if (reader.isRead == false)
            return;

        if (Player.instance == null)
            return;

        if (GUIManager.instance != null && GUIManager.instance.inMoonSnailShell == true)
            return;

        PlayerView v = Player.instance.pv;

        // Uses Unity's object-to-bool conversion, so a missing or destroyed view also stops here.
        if (!v == true)
            return;

        if (v.transform.parent != null && v.transform.parent.name == "World")
            return;

        if (ZipperRoller.instance != null) ZipperRoller.instance.ReturnCrab();
    }

    [SerializeField]
    [ReadOnly]
    public bool activating = false;

    public static bool playingMSSMusic = false;
    public GameObject activeMssFmodEmitter = null;

    /// <summary>
    /// Takes roughly 7 seconds plus a frame: 1 for TeleportHere, 1 more wait, one frame after the
    /// exit animation, then cutSceneLength of 5.
    /// </summary>
    public IEnumerator ExitRoutine()
    {
        SetAsSpawnerMSS();
        yield return TeleportHere();
        
        yield return new WaitForSeconds(1);

        anim.Play("shellExit");
        yield return null;
        AreaZone.StartCurrentMusic();


        bool cutScene = false;
        float cutSceneLength = 5;

        if (cutScene)
        {
            anim.Play("shellTransition");
            CameraController.instance.AddCutscene(cutsceneCameraTransform, cutSceneLength, 0f, 0f, false, null);
        }

        yield return new WaitForSeconds(cutSceneLength);

        if (cutScene)
            CameraController.instance.CutsceneComplete(true, 0f);

    }

    /// <summary>
    /// The spawn shell is set before saving, so the saved data carries this shell's nameID.
    /// </summary>
    public void Rest()
    {
        Player.instance.HealFull();
        SetAsSpawnerMSS();
        SaveDataMgr.SaveGameData();
        GUIManager.instance.MSSMenuManager.Open();
    }

    /// <summary>
    /// Branches on LevelManager's shell count: none or more than two does nothing, one rests there
    /// only in the editor, and two rests at every active shell in currentShells, which can be more
    /// than one Rest call.
    /// </summary>
    public static void StaticRest()
    {
        if (LevelManager.instance.moonSnailShells.Count <= 0)
        {
            return;
        }
        else if (LevelManager.instance.moonSnailShells.Count == 1)
        {
            if (Application.isEditor == false)
                return;

            LevelManager.instance.moonSnailShells[0].Rest();
        }
        else if (LevelManager.instance.moonSnailShells.Count == 2)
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

    /// <summary>
    /// Each frame adds 5 × deltaTime × lightIntensity until intensity reaches 8 × lightIntensity;
    /// when lightIntensity is positive the light also circles the local origin on a unit radius at
    /// 7 radians per second, and its intensity is set to |sin(Time.time)| × lightIntensity; with
    /// lightIntensity 0 and a non-negative intensity the loop is skipped.
    /// </summary>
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

    /// <summary>
    /// Enables the camera controller, plays the snap animation, adds a 4-second cutscene at the
    /// load-in camera, then reloads the scenes through EnterShell.
    /// </summary>
    public void SnapCamera()
    {
        CameraController.instance.gameObject.SetActive(true);
        anim.Play("snapShellCamera");
        CameraController.instance.AddCutscene(loadInCameraTransform, 4f, 0f, 0f, false, null);

        bool failed = true;

        if (failed)
        {
            EnterShell();
        }
    }

    public void EnterShell()
    {
        LevelManager.instance.ReloadGameScenes();
    }

    public void EnterShellVisually()
    {
        SnapCamera();
        EnterShell();
    }

    /// <summary>
    /// Waits for LevelManager's reload routine to finish before calling EnterShell.
    /// </summary>
    public IEnumerator ReloadGameSceneAndEnter()
    {
        yield return LevelManager.instance.ReloadGameScenesRoutine();
        EnterShell();
    }

    /// <summary>
    /// Maps each main level to a short key, e.g. level3_Water to "l3"; any other value, Level.none
    /// included, falls back to the enum name.
    /// </summary>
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

    /// <summary>
    /// The first block runs only when leaving the spirit side: it switches to Body, plays fussDie,
    /// kills every Enemy with a collider within 10 units of the player, shows the popup once,
    /// disables shell subclasses and fades to white over 4 seconds; the spawn achievement below
    /// runs on every call.
    /// </summary>
    public virtual IEnumerator EnterShellRoutine()
    {
        if (CurrentDimension != Dimension.Body)
        {
            CurrentDimension = Dimension.Body;

            var player = Player.instance;
            AudioSource.PlayClipAtPoint(fussDie, player.transform.position);
            foreach (Collider c in Physics.OverlapSphere(player.transform.position, 10)) if (c.GetComponentInParent<Enemy>() is Enemy e) e.Die();

            yield return null;

            string locationKey = GetLocIndexForLevel(mssCollectable.level != Level.none ? mssCollectable.level : Level.none);

            yield return 0;

            if (OptionsManager.instance.showShellerPopup)
            {
                // The popup flag is cleared and saved outside the editor, so the popup is not
                // shown again.
                OptionsManager.instance.showShellerPopup = false;

                if (Application.isEditor == false)
                    OptionsManager.instance.Save();

                InfoPopup.instance.ActivateWithText("You just tried to use a MSS to enter a dream! The MSS party member that brought you into the dream is still working on exorcising you from " + player.name + "'s body. Of course, as he completes an admirable job getting you out, " + player.name + " may panic, and you may be stuck in the dream for a period of time, regardless of how 'stable' they are at first. Exorcism can be done at any time, so be sure you're okay with the specific location you're hatching into! Mayor Badge is not responsible for damages to the MSS party members, or to any incidental party members that may accompany you on your journey.", "ui_TeleportHere", true, false);
            }

            // Iterates over a copy because SetActive(false) runs OnDisable, which removes from or
            // clears currentShells.
            foreach (MoonSnailShell s in new List<MoonSnailShell>(currentShells)) if (s.GetType() != typeof(MoonSnailShell)) s.gameObject.SetActive(false);
            ScreenFader.ScreenFade(Color.white, 4);
        }

        string spawnAchievementKey = "MSS_SPAWN" + mssCollectable.ID;

        // Adds progress only while it is 0, so each shell's spawn key is counted once.
        if (AchievementManager.GetProgress(spawnAchievementKey) == 0)
        {
            AchievementManager.AddProgress(spawnAchievementKey);
        }

        yield return null;
    }

    public IEnumerator activateUIRoutine()
    {
        yield return new WaitForSeconds(1f);
        GUIManager.instance.MSSMenuManager.Open();
    }

    /// <summary>
    /// Ends the cutscene over 1 second and opens the menu a second later from a coroutine hosted on
    /// LevelManager, so disabling this shell does not stop it; MSS_SPAWN progress is added at the
    /// start and again at the end, two in all when a player exists and one otherwise.
    /// </summary>
    public virtual void OnShellEnterEnd()
    {
        CameraController.instance.CutsceneComplete(true, 1f);

        if (LevelManager.instance != null)
        {
            LevelManager.instance.StartCoroutine(activateUIRoutine());
        }

        AchievementManager.AddProgress("MSS_SPAWN");


        // Recorded before the player check, so it is set even when there is no player.
        lastActivatedMSS = this;
        var player = Player.instance;

        if (player == null)
        {
            return;
        }
        var playerState = player.animator;

        FmodManager.StartLoopOneShot(FMODEvents.instance.mssActiveLoop, gameObject);
        FmodManager.DoOneShot(FMODEvents.instance.finaleMimoseSpawnEruptionExplosion, player.gameObject);

        GameObject glob = Instantiate(Resources.Load<GameObject>("SoulGlobExplode"));
        glob.transform.position = player.transform.position;

        // The burst colour is the player's emission colour scaled by 1.4.
        Color skyColor = player.pv.meshRenderer.material.GetColor("_EmissionColor") * 1.4f;

        glob.GetComponent<ParticleSystem>().startColor = skyColor;

        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/SFX Heals/PixieFall", transform.position);

        // A dead player is revived to Normal and cross-faded to the standing animation over half a
        // second.
        if (player.pState == Player.PlayerState.Dead)
        {
            player.pState = Player.PlayerState.Normal;
            playerState.CrossFade("Standing", .5f);
        }

        FmodManager.DoOneShot(chatter, player.gameObject);



        AchievementManager.AddProgress("MSS_SPAWN");
    }

    public bool IsLastActivatedMSS()
    {
        return (lastActivatedMSS == this);
    }

    public void SetAsSpawnerMSS()
    {
        GameManager.instance.activeCrabfile.currShellName = nameID;
    }

    /// <summary>
    /// Records the player view's parent, waits 4 seconds, and if that parent is unchanged moves the
    /// player root to the spawn point, moving the view as well unless the dimension is Spirit; if
    /// the parent changed, nothing is moved.
    /// </summary>
    public IEnumerator ForkFailsafeRoutine()
    {
        var veryFirstParent = Player.instance.pv.transform.parent;

        yield return new WaitForSeconds(4);

        if (Player.instance.pv.transform.parent != veryFirstParent)
        {

        }
        else
        {
            if (CurrentDimension != Dimension.Spirit)
            {
                Player.instance.pv.transform.position = playerSpawnTransform.position;
                Player.instance.transform.position = playerSpawnTransform.position;
            }

            Player.instance.transform.position = playerSpawnTransform.position;
        }
    }

    public IEnumerator ShowLoadInCameraRoutine()
    {
        yield return 0;
    }

    /// <summary>
    /// Updates the glow flag every call, but only activation touches the light: each true call
    /// starts another glow coroutine, while false only stops the particles.
    /// </summary>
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
