/*
 * Runs a one-time scripted sequence when the player enters this zone, and can spawn swarmites
 * around a KrilHead. Entry sets the static playingInteraction flag, starts two coroutines on
 * GameManager, then destroys this object. One coroutine waits for the KrilHead to reach FART and
 * warps it to krilWakeUpSpot unless it is DEAD. The other picks one branch: after a lethal hit it
 * warps, plays effects and calls SecondWakeUp; with a cutscene it binds the player and runs a
 * tutorial dialogue; otherwise it tilts the floor and spawns swarmites. While the flag is set, any
 * swarmite that gets hit is recorded and vanishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SwarmiteInteractionTriggerZone : TriggerZone
{
    public List<Transform> swarmiteSpawnSpots;
    public float initialTimeBetweenSpawns;
    public float minTimeBetweenSpawns;
    public float timeBetweenSpawnsDecreaseRate;
    /// <summary>
    /// Cap checked in SpawnSwarmite against the prefab's birds count plus the number of tracked
    /// swarmites.
    /// </summary>
    public int maxSwarmites;

    /// <summary>
    /// Filled both by spawning and by the hit handler; DestroySwarmites destroys its entries.
    /// </summary>
    public List<Swarmite> swarmites;

    public Swarmite swarmitePrefab;

    public Transform krilWakeUpSpot;
    public Transform krilWakeUpContent;
    public KrilHead krilHead;

    public CutsceneContent nemmaSaviorCutscene;
    /// <summary>
    /// Static, so every instance shares it; it blocks re-entry and turns on the hit handler.
    /// </summary>
    public static bool playingInteraction;

    public void OnEnable()
    {
        // Subscribed only while enabled, with the matching unsubscribe in OnDisable.
        EventManager.instance.OnEntityHit += RefreshSwarmiteList;
    }

    public void OnDisable()
    {
        EventManager.instance.OnEntityHit -= RefreshSwarmiteList;
    }
    
    public void RefreshSwarmiteList(HitEvent ev)
    {
        if (playingInteraction)
        {
            var enemy = ev.target;
            if (enemy is Swarmite swarmite)
            {
                swarmite.DisableHurt();
                // The Contains check keeps a swarmite that is hit repeatedly from being listed
                // twice.
                if(!swarmites.Contains(swarmite)) swarmites.Add(swarmite);
                swarmite.Vanish();
            }
        }
    }

    public override void EnterZone()
    {
        if (!playingInteraction)
        {
            if (!Player.instance.inCutscene && Player.instance.alive &&
                Player.instance.respawning == false)
            {
                playingInteraction = true;
                // Marking entry stops OnDestroy from clearing the flag; the coroutines clear it
                // later.
                entered = true;
                // The coroutines run on GameManager because Destroy below stops any coroutine
                // hosted on this component.
                GameManager.instance.StartCoroutine(ForceKrilToEncampmentSpot());
                GameManager.instance.StartCoroutine(SwarmiteInteractionRoutine());
                Destroy(gameObject);
            } 
        }
    }

    public void OnDestroy()
    {
        // Destroyed without being entered, the zone clears the shared flag rather than leaving it
        // set.
        if (!entered)
        {
            playingInteraction = false;
        }
    }

    public IEnumerator SwarmiteInteractionRoutine()
    {
        if (KrilHead.LethalHit)
        {
            // Lethal-hit branch: the flag is cleared right after the warp, then the third effect
            // plays 0.15 seconds after the first two.
            yield return WarpKrilToEncampment();
            playingInteraction = false;
            var part1 = Resources.Load<ParticleSystem>("VfX/NMA/NemmaEntryPS/EntryPS1").Spawn(krilWakeUpContent.transform.position,
                 krilWakeUpContent.transform.eulerAngles, null);
            part1.Play();
            var part2 = Resources.Load<ParticleSystem>("VfX/NMA/NemmaEntryPS/EntryPS2").Spawn(krilWakeUpContent.transform.position,
                krilWakeUpContent.transform.eulerAngles, null);
            part2.Play();
            yield return new WaitForSeconds(.15f);
            var part3 = Resources.Load<ParticleSystem>("VfX/NMA/NemmaEntryPS/EntryPS3").Spawn(krilWakeUpContent.transform.position,
                krilWakeUpContent.transform.eulerAngles, null);
            part3.Play();
            SecondWakeUp();
            yield break;
        }
        if (nemmaSaviorCutscene != null)
        {
            AudioSource wakeUpAS = AudioClipPool.Request("fart1").PlayClipAtPoint(SoundDB.singleton.characterTable, krilHead.krilSpot.position, dontDestroyOnLoad:false);
            wakeUpAS.transform.position = krilHead.krilHead.position;
            // Cutscene branch: nothing is built until the KrilHead reaches DEAD.
            yield return new WaitUntil(() => krilHead.krilState == KrilHead.KRIL_STATE.DEAD);
            Transform cutsceneContent = nemmaSaviorCutscene.CreateContent();
            cutsceneContent.transform.position = krilWakeUpContent.position;
            var highDropOff = cutsceneContent.GetComponentInChildren<DeathPit>(true);
            if (highDropOff != null)
            {
                highDropOff.enabled = true;
            }

            Transform instantiatedShaders = null;
            var shaderHandler = cutsceneContent.GetComponentInChildren<ShaderHandler>(true);
            if (shaderHandler != null)
            {
                instantiatedShaders = shaderHandler.transform;
                shaderHandler.playerAttractor.attractive = false;
                // The shader object is moved under the player at its local origin and stays there
                // until the dialogue ends.
                shaderHandler.transform.SetParent(Player.instance.transform);
                shaderHandler.transform.localPosition = Vector3.zero;
                shaderHandler.transform.localEulerAngles = Vector3.zero;
                shaderHandler.InitShaders();
            }
            
            cutsceneContent.gameObject.SetActive(true);
            Player.instance.SetState(new BindState(0));
            // The state number and timer are set to match the bind state that was just applied.
            Player.instance.stateNum = (int) Character.STATE.BIND;
            Player.instance.stateTimer = 0;
            SwarmiteInteractionTriggerZone.playingInteraction = false;
            NemmaMusic.singleton.AllHands();
            wakeUpAS.transform.position = cutsceneContent.position;
            yield return null;
            // Hand IK starts one frame after the content is activated; a frame later the shaders
            // grow from scale 0 to 1 over half a second.
            ArenaFinaleGlobalHandler.InitializeHandIK(cutsceneContent.gameObject);
            
            yield return null;
            if (instantiatedShaders != null)
            {
                instantiatedShaders.position = Player.instance.transform.position;
                instantiatedShaders.eulerAngles = Player.instance.transform.eulerAngles;
                instantiatedShaders.localScale = Vector3.zero;
                instantiatedShaders.DOScale(1, 0.5f);
            }
            ShaderHUD.Open();
            var tutorial = TutorialCollection.GetTutorial(TutorialCollection.Tutorials.SWARMITE_INTERACTIONS);
            // Waits for the whole tutorial dialogue before the shaders are removed and the HUD is
            // closed.
            yield return DialogueManager.instance.RunDialogueRoutine(tutorial.copy);
            
            if (instantiatedShaders != null) Destroy(instantiatedShaders.gameObject);
            ShaderHUD.Close();
        }
        else
        {
           // Default branch: the floor tilt finishes first, then one swarmite is spawned per spot,
           // so three spots give three swarmites.
           yield return FloorTilter.singleton.TiltRoutine(-10, 4);

            foreach (var spot in swarmiteSpawnSpots)
            {
                Swarmite spawned = Instantiate(swarmitePrefab, krilHead.krilHead.position, Quaternion.identity);
                spawned.SetMyPos(krilHead.krilHead.position);
                spawned.MoveToPoint(spot.transform.position);
                spawned.EnableHurt();
                swarmites.Add(spawned);
            }
            SwarmiteInteractionTriggerZone.playingInteraction = false;
 
        }
    }

    public IEnumerator ForceKrilToEncampmentSpot()
    {
        // Resumes on the first frame the KrilHead is in FART; the warp is skipped if it is DEAD.
        yield return new WaitUntil(() => krilHead.krilState == KrilHead.KRIL_STATE.FART);
        if (krilHead.krilState != KrilHead.KRIL_STATE.DEAD)
        {
            yield return WarpKrilToEncampment();
        }
    }

    public IEnumerator WarpKrilToEncampment()
    {
        var krilHeadController = krilHead.GetComponent<KrilHeadController>();
        // Moves the controller and the head's parent to the wake-up spot and sets the respawn
        // state.
        krilHeadController.TryForcePosition(krilWakeUpSpot.position, Quaternion.identity);
        krilHeadController.SetKrilStateRespawn();
        krilHead.transform.parent.position = krilWakeUpSpot.position;
        AudioSource wakeUpAS = AudioClipPool.Request("fart1").PlayClipAtPoint(SoundDB.singleton.characterTable, krilHead.krilSpot.position, dontDestroyOnLoad:false);
        wakeUpAS.transform.position = krilHead.krilHead.position;
        yield return null;
    }

    public void DestroySwarmites()
    {
        // Null entries are skipped, and the list is not cleared afterwards.
        foreach (var swarmite in swarmites)
        {
            if (swarmite != null)
            {
                Destroy(swarmite.gameObject);
            }
        }
        
    }

    public void SecondWakeUp()
    {
        playingInteraction = false;
        krilHead.sporeDischarge.Explode();
        krilHead.krilHead.transform.position = krilWakeUpSpot.transform.position;
        // Multiplies the current scale, so a scale of 1 becomes 2.5, and each further call
        // multiplies it again.
        krilHead.krilHead.transform.GetChild(0).localScale *= 2.5f;
        krilHead.stateTimer += 5f;
        krilHead.SetState(new GooglyGlassState());
    }

    public IEnumerator SpawnSwarmite()
    {
        // Example: birds 3 and 5 tracked with a cap of 8 gives 8 ≥ 8, so nothing spawns.
        if (swarmitePrefab.birds + swarmites.Count >= maxSwarmites)
        {
            yield break;
        }
        else
        {
            Swarmite spawned = Instantiate(swarmitePrefab, krilHead.krilHead.position, Quaternion.identity);
            spawned.SetMyPos(krilHead.krilHead.position);
            // Random.Range with ints excludes the upper bound, so any index is valid; the spot
            // list must not be empty.
            Transform spot = swarmiteSpawnSpots[UnityEngine.Random.Range(0, swarmiteSpawnSpots.Count)];
            // Stops three quarters of the way toward the spot: head at (0,0,0) and spot at (4,0,0)
            // give (3,0,0).
            spawned.MoveToPoint(krilHead.krilHead.position + (spot.transform.position - krilHead.krilHead.position) * .75f);
            spawned.EnableHurt();
            swarmites.Add(spawned);
        }
    }
}
