/*
 * Boss crab whose aggro plays a timed cutscene before it fights. TriggerAggro calls BeginCutscene
 * unless deep sleep holds it. BeginCutscene freezes the body, switches to cutsceneState and
 * schedules EndCutscene. EndCutscene runs from that timer or from SkipCutscene; it restores
 * physics, starts routine_combat to leave the cutscene state and enters the nearest arena's audio
 * switch. The English Patient status drops aggro whenever its value is above zero.
 */
using UnityEngine;
using System.Collections;

public class Heikea : Crab
{
    public Transform aggroCutsceneCamera;
    public WaitState cutsceneState;
    public float endCutsceneTime;
    public bool showingCutscene;
    public bool bossAggroed;
    public Arena nearestArena;

    public MeshRenderer chopstickMesh;
    public GameObject chopstickObject;

    /// <summary>
    /// Focusing is allowed only until the boss aggroes, and nothing in this class sets bossAggroed
    /// back to false.
    /// </summary>
    public override bool canBeFocused => !bossAggroed;

    public override void Start()
    {
        base.Start();
        // The cutscene state stays off until BeginCutscene transitions into it.
        cutsceneState.enabled = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // This subscription is paired with the removal in OnDisable, so a disabled boss gets no
        // status callbacks.
        statusEffects.englishPatient.OnChanged += CheckEnglishPatient;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        statusEffects.englishPatient.OnChanged -= CheckEnglishPatient;
    }

    public override void TriggerAggro()
    {
        if (stats.sounds.sfxAggro != null)
            AudioManager.PlayOneShot(stats.sounds.sfxAggro);
        // With deep sleep above zero, only the aggro sound plays and no cutscene starts.
        bool aggroBlocked = statusEffects.deepSleep.value > 0;
        if (!aggroBlocked)
        {
            BeginCutscene();
        }
    }

    //The boss drops its aggro while the English Patient status holds it
    public void CheckEnglishPatient()
    {
        if (statusEffects.englishPatient.value > 0)
            DropAggro();
    }

    public void BeginCutscene()
    {
        showingCutscene = bossAggroed = true;
        // With the body kinematic and collisions off, it can't be pushed or hit while the cutscene
        // plays.
        rb.isKinematic = true;
        rb.detectCollisions = false;
        TransitionStates(_currentAIState, cutsceneState);
        StartCoroutine(EndCutsceneAfter(endCutsceneTime));
    }

    public IEnumerator routine_combat()
    {
        // Combat resumes one physics step after EndCutscene: only then is the cutscene state
        // disabled and aggro set.
        yield return new WaitForFixedUpdate();
        cutsceneState.enabled = false;
        aggro = true;
    }

    public IEnumerator EndCutsceneAfter(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        EndCutscene();
    }

    public void TrySkipCutscene()
    {
        if (showingCutscene)
        {
            //Only skip cutscene if their is no one remotely close.
            Collider[] colliders = Physics.OverlapSphere(transform.position, 50);
            foreach (Collider c in colliders)
            {
                // Any player collider within 50 units cancels the skip, so a nearby player still
                // sees the whole cutscene.
                if (c.GetComponentInParentOnly<Player>() != null)
                {
                    return;
                }
            }
            SkipCutscene();
        }
    }

    public void SkipCutscene()
    {
        // Stopping coroutines cancels the pending EndCutsceneAfter timer before the cutscene ends
        // now.
        StopAllCoroutines();
        EndCutscene();
    }

    public void EndCutscene()
    {
        // The showingCutscene guard makes any later call do nothing, such as a timer firing after
        // the cutscene already ended.
        if (showingCutscene)
        {
            showingCutscene = false;
            //Restart
            StartCoroutine(routine_combat());
            rb.isKinematic = false;
            rb.detectCollisions = true;

            AudioSwitch_Arena arena = null;
            if (nearestArena != null)
            {
                arena = nearestArena.arenaSwitch;
            }
            // The arena is entered only when its switch isn't already the current one.
            if (arena != null && (AudioSwitch_Arena.current == null || AudioSwitch_Arena.current != arena))
            {
                arena.Enter();
            }
        }
    }

    public void DiscardChopsticks()
    {
        Destroy(chopstickMesh);
    }

    public void SplitChopsticks()
    {
        Destroy(chopstickObject);
    }

    public override void Die(HitEvent killEvent)
    {
        if(stats.sounds.sfxDeath != null)
            AudioManager.PlayOneShot(stats.sounds.sfxDeath);
        base.Die(killEvent);
        GameManager.bossesKilled.Add("Heikea");
    }

}
