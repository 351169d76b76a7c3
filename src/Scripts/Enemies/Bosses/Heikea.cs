using UnityEngine;
using System.Collections;

public class Heikea : Crab
{
    public Transform aggroCutsceneCamera;
    public WaitState cutsceneState;
    public float endCutsceneTime;
    public bool showingCutscene;
    public bool bossAggroed;

    public MeshRenderer chopstickMesh;
    public GameObject chopstickObject;

    public override bool canBeFocused => !bossAggroed;

    public override void Start()
    {
        base.Start();
        cutsceneState.enabled = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        statusEffects.englishPatient.OnChanged += CheckEnglishPatient;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        statusEffects.englishPatient.OnChanged -= CheckEnglishPatient;
    }

    public override void TriggerAggro()
    {
        if (aggroAudioString != null)
            AudioManager.PlayOneShot(aggroAudioString);
        bool aggroBlocked = statusEffects.deepSleep.value > 0;
        if (!aggroBlocked)
        {
            BeginCutscene();
        }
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
        StopAllCoroutines();
        EndCutscene();
    }

    public void EndCutscene()
    {
        if (showingCutscene)
        {
            showingCutscene = false;
            //Restart
            StartCoroutine(routine_combat());
            attackerRB.isKinematic = false;
            attackerRB.detectCollisions = true;

            AudioSwitch_Arena arena = null;
            if (nearestArena != null)
            {
                arena = nearestArena.arenaSwitch;
            }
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
        if(dieAudioString != null)
            AudioManager.PlayOneShot(dieAudioString);
        base.Die(killEvent);
        GameManager.bossesKilled.Add("Heikea");
    }

}
