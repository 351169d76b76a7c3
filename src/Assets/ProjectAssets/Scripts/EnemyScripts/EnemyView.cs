/*
 * Runs an enemy's visual side, above all its death. DieRoutine stops the legs and particles,
 * waits, and plays death audio unless a BossBanter child exists. It then breaks an aggroed Crab's
 * AI and shrinks the model through DecayRoutine running beside it. Last it drops the enemy from
 * the EnemyManager and Jukebox lists and destroys it. The Crab is looked up in parents and cached,
 * and so is the BossBanter lookup, even when that finds nothing. Other members serve animation
 * events: footstep sounds gated on velocity, focus release, health bar updates and stopping music.
 */
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using System.Collections.Generic;
using System.Collections;
using FMOD.Studio;
using TarodevController;
using DG.Tweening;
using MEC;

public class EnemyView : EntityView
{
    public const string deadString = "_Dead";
    public Transform modelCentralPoint;
    /// <summary>
    /// Falls back to this object's own transform when modelCentralPoint is unassigned, so
    /// DecayRoutine always has a target to scale.
    /// </summary>
    public Transform body { get { return modelCentralPoint != null ? modelCentralPoint : transform; } }

    public OutlineObject GetOutlineObject()
    {
        return GetComponentInChildren<OutlineObject>();
    }

    /// <summary>
    /// Seconds for the death phases: wait before the audio, shrink time (also the flash length),
    /// then the wait before cleanup. With 0, 1 and 0, the Destroy call comes after 1 s and the
    /// object goes 2 s later.
    /// </summary>
    public float dieDelay, dieOffDuration = 1f, dieOnDelay;
    public Color UmamiEyes = Color.yellow;
    public string deathSound, enemyMusic;
    /// <summary>
    /// Indexed by AnimationTrigger; the index must be inside this array's length, and null entries
    /// are skipped.
    /// </summary>
    public UnityEvent[] animationEvents = new UnityEvent[0];

    private Crab crab;

    public Crab EntityAsCrab
    {
        get
        {
            // Caches the first Crab found in parents; if none is found the field stays null and
            // the search runs again on the next access.
            return crab ??= GetComponentInParent<Crab>();
        }
        set
        {
            crab = value;
        }
    }

    #region unity
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Only Crab enemies get the eye colors; writing into _mpb and setting isDirty marks the view
    /// for an update.
    /// </summary>
    public void SetUmamiEyes() {
        if (!EntityAsCrab) return;

        _mpb.SetColor("_EyeColor", UmamiEyes);
        _mpb.SetColor("_PupilColor", new Color(0, 0, 0, 1));
        isDirty = true;
    }
    #endregion

    #region death
    protected BossBanter _bb;
    /// <summary>
    /// Set once a lookup finds no BossBanter so GetComponentInChildren is not repeated on every
    /// access.
    /// </summary>
    bool triedAccessingBossBanter = false;
    public override IEnumerator DieRoutine()
    {
        LerpAllLegs();
        StopAllVFX();

        yield return new WaitForSeconds(dieDelay);

        // A BossBanter child mutes both the Crab death sound and deathSound.
        if (!bossBanter)
        {
            EntityAsCrab?.PlayEnemyDeathSound();
            AudioManager.PlayOneShot(deathSound, transform.position);
        }

        if (EntityAsCrab != null && EntityAsCrab.aggro)
            EntityAsCrab.BreakAI();

        // DecayRoutine runs alongside, and the wait below has the same length as its loop, so
        // removal from EnemyManager lands about when shrinking ends.
        StartCoroutine(DecayRoutine());
        yield return new WaitForSeconds(dieOffDuration);

        if (EnemyManager.instance != null)
            EnemyManager.instance.enemies.Remove(EntityAsCrab);

        yield return new WaitForSeconds(dieOnDelay);

        // Cancels every MEC call tied to this GameObject, including any still pending from
        // LerpAllLegs.
        Timing.KillCoroutines(gameObject);

        Jukebox.activeEnemies.Remove(this);
        if (EntityAsCrab != null)
            EntityAsCrab.transform.position = Player.instance.transform.position;

        // Destroys the Crab's object when there is one, else this one, after a 2 s delay.
        Destroy(EntityAsCrab != null ? EntityAsCrab.gameObject : gameObject, 2);
    }

    public void StopAllVFX()
    {
        // Without a Crab the property block is cleared and the object also tweens to zero scale in
        // 0.2 s; with a Crab only the particles are turned off.
        if (EntityAsCrab == null)
        {
            _mpb.Clear();
            foreach (ParticleSystem p in vfx) p.gameObject.SetActive(false);
            gameObject.transform.DOScale(0, 0.2f).SetEase(Ease.OutBack);
        }
        else
        {
            foreach (ParticleSystem p in vfx) p.gameObject.SetActive(false);
        }
    }
    #endregion death

    /// <summary>
    /// married with PersonalEmissiveSwitch
    /// DO NOT CHANGE DecayRoutine lightly, yo
    /// </summary>
    public virtual IEnumerator DecayRoutine()
    {
        EntityView pal = this;

        if (pal != null) pal.isDirty = true;

        // Scale goes linearly from 1 to 0.15 over dieOffDuration; with a duration of 1 at time 0.5
        // it is 0.575. The last frame set falls just short of 0.15, and a duration of 0 skips the
        // loop.
        Vector3 newScale = Vector3.one * 0.15f;
        float time = 0;

        if (anim) anim.SetBool("IsDying", true);

        while (time < dieOffDuration)
        {
            body.localScale = Vector3.Lerp(Vector3.one, newScale, time / dieOffDuration);
            transform.localScale = Vector3.Lerp(Vector3.one, newScale, time / dieOffDuration);

            time += Time.deltaTime;

            // Yields once per frame; Time.deltaTime then moves the timer on.
            yield return new WaitForEndOfFrame();
        }

        if(pal!=null)
            pal.isDirty = false;
    }

    public void LerpAllLegs()
    {
        var void1 = new UnityEvent();
        var void2 = new UnityEvent();
        var void3 = new UnityEvent();

        // The listeners zero leg weights and turn the leg controller off. They run 0.01 s later
        // and need EntityAsCrab to be set by then.
        void1.AddListener(() => EntityAsCrab.legController.proceduralLegWeight = 0);
        void2.AddListener(() => EntityAsCrab.legController.bodyWeight = 0);
        void3.AddListener(() => EntityAsCrab.legController.active = false);

        // Tying each call to gameObject lets Timing.KillCoroutines in DieRoutine cancel it.
        Timing.CallDelayed(0.01f, void1.Invoke, gameObject);
        Timing.CallDelayed(0.01f, void2.Invoke, gameObject);
        Timing.CallDelayed(0.01f, void3.Invoke, gameObject);

        Timing.CallDelayed(0.01f, () => SetFlash(dieOffDuration), gameObject);
    }

    public void WarpToAggroTarget(float radius)
    {
        // Picks a point in a square of side 2×radius around the player; with radius 3, x lies in
        // player.x ± 3. The Vector2 sets z to 0.
        EntityAsCrab.transform.position = new Vector2(Player.instance.transform.position.x + UnityEngine.Random.Range(-radius, radius), Player.instance.transform.position.y + UnityEngine.Random.Range(-radius, radius));
        EntityAsCrab.transform.rotation = Quaternion.identity;
    }

    #region player focus
    public void DisableFocus()
    {
        Jukebox.activeEnemies.Remove(this);
    }

    public void BreakFocus()
    {
        // Lock-on is released only when the player is targeting this entity, but the Jukebox
        // removal and EndFocus always happen.
        if (Player.instance.focusTarget == entity)
            Player.instance.SetLockOnActive(false, true);

        Jukebox.activeEnemies.Remove(this);
        Player.instance.EndFocus();
    }

    public void TakeDamage(int amt)
    {
        // Adds amt to health and clamps it to 0 to startingHealth; health 18 with amt 5 and
        // starting 20 gives 20.
        entity.health += amt;
        entity.health = Mathf.Clamp(entity.health, 0, entity.startingHealth);
        entity.ehb.UpdateBarImage(entity.health / entity.startingHealth);
    }

    public void StopMusic()
    {
        // Stops music only when the current combat track is this enemy's.
        if (AudioManager.currentCombatMusicName == enemyMusic) AudioManager.StopAllMusic();
    }

    #endregion

    #region tentacles
    public void TryFootstepLeft(string eventName)
    {
        // The left and right steps check x velocity and the forward and back steps check z; a
        // speed at or below 0.001 or a dead Crab stays silent.
        if (Mathf.Abs(EntityAsCrab.rb.velocity.x) > 0.001f && !EntityAsCrab.dead)
            AudioManager.PlayOneShot(eventName, transform.position);
    }

    public void TryFootstepRight(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.rb.velocity.x) > 0.001f && !EntityAsCrab.dead)
            AudioManager.PlayOneShot(eventName, transform.position);
    }

    public void TryFootstepForward(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.rb.velocity.z) > 0.001f && !EntityAsCrab.dead)
            AudioManager.PlayOneShot(eventName, transform.position);
    }

    public void TryFootstepBack(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.rb.velocity.z) > 0.001f && !EntityAsCrab.dead)
            AudioManager.PlayOneShot(eventName, transform.position);
    }
    #endregion
    #region overrides
    public override void AnimationTrigger(int index)
    {
        animationEvents[index]?.Invoke();
    }
    /// <summary>
    /// Lazy lookup; after one miss it returns null without searching again.
    /// </summary>
    public BossBanter bossBanter {
        get {
            if(_bb==null && !triedAccessingBossBanter){
                _bb = GetComponentInChildren<BossBanter>();
                if (_bb == null) triedAccessingBossBanter = true;
            }
            return _bb;
        }
    }
    #endregion
}
