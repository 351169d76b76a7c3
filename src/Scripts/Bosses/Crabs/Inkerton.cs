/*
 * A crab boss that answers a fishing parry with a quick counter-shot and throws a shell at the
 * player from an animation event. FishingParry switches to the quickShoot state, arms
 * quickShootHitbox, turns to face the player and plays the backstab counter clip. SpawnShell then
 * launches the shell and clears hasGun. Banter is ended when the crab is disabled and on every
 * update while it is dead.
 */
using Dreamteck.Splines;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class Inkerton : Crab
{
    public Transform spawnShellTransform;

    public Shell shellToSpawn;

    public float shellThrowForce;

    public AIState quickShoot;

    public Hitbox quickShootHitbox;

    public BossBanter banter;

    public bool readingDrink = false;

    public bool hasGun = true;


    public int materialIndex;

    public GameObject meshRenderer;

    public Material[] partyPooperMaterials;

    public Transform focusBlockSpawnPoint;

    public GameObject focusBlocker;

    public float focusBlockerLifeTime;

    public string backstabCounterName;

    public bool isBlocking;

    /// <summary>
    /// Refuses damage during a glory kill and once dead; canBeFocused and currentlySpearable below
    /// apply the same two checks.
    /// </summary>
    public override bool canBeDamaged
    {
        get { return !Player.gloryKill && state != CHARACTERSTATE.Dead; }
    }

    public override bool canBeFocused
    {
        get { return !Player.gloryKill && state != CHARACTERSTATE.Dead; }
    }

    public override bool currentlySpearable 
    {
        get { return state != CHARACTERSTATE.Dead && !Player.gloryKill; }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Ends any running banter so it does not carry on while the crab is inactive, and clears
        // readingDrink for the next enable.
        banter.EndBanter();
        readingDrink = false;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        // This runs on every update while dead, so EndBanter is called repeatedly and has to
        // tolerate that.
        if (state == CHARACTERSTATE.Dead)
        {
            banter.EndBanter();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void FishingParry()
    {
        // A dead crab ignores the parry entirely.
        if (state == CHARACTERSTATE.Dead) return;
        //Quick shoot
        TransitionStates(_currentAIState, quickShoot);
        aggro = true;

        // The hitbox object is activated before the clip plays, and hitboxEnabled is set only
        // after the counter animation has started.
        quickShootHitbox.gameObject.SetActive(true);


        // Faces the player around world up; DOTween blends the turn over 0.1 seconds rather than
        // snapping.
        Quaternion toPlayer = Quaternion.LookRotation(Player.position - transform.position, Vector3.up);

        transform.DORotateQuaternion(toPlayer, 0.1f);

        view.anim.Play(backstabCounterName);
        quickShootHitbox.hitboxEnabled = true;
    }

    public override void AnimationTrigger(int index)
    {
        // The animation event index is read as an event type, and only SpawnShell is acted on
        // here.
        AnimationTriggerBroadcaster.EventType eventType = (AnimationTriggerBroadcaster.EventType)index;

        if (eventType == AnimationTriggerBroadcaster.EventType.SpawnShell)
        {
            SpawnShell();
        }
    }

    public void SpawnShell()
    {
        // The shell spawns at spawnShellTransform, but its facing and its velocity both use the
        // direction from the crab's own position to the player, so speed always equals
        // shellThrowForce.
        Shell newShell = GameObject.Instantiate(shellToSpawn.gameObject, spawnShellTransform.position, Quaternion.LookRotation(Player.position - transform.position)).GetComponent<Shell>();
        newShell.startingAggressor = this;

        newShell.rb.velocity = (Player.position - transform.position).normalized * shellThrowForce;
        // Marks the gun as thrown.
        hasGun = false;
    }

    public void SpawnInkCloud()
    {
        // Plays an FMOD one-shot at the crab's position, then flags the crab as blocking.
        RuntimeManager.PlayOneShot("event:/SFX/Attacks/QuickShoot", this.transform.position);
        isBlocking = true;
    }
}
