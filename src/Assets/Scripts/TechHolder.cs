/*
 * Runs the player's shell abilities: InvokeTech reads an UmamiAttack's ShellTech, calls the
 * matching method and reports through its bool whether the ability went off. Many techs need a
 * particular stats.shellState and otherwise fall back to AnotherChance, which succeeds only after
 * Ding has raised dingCounter. pocketShell carries a shell between calls: Eject stores it,
 * SummonShell and the Twinkle variants hand a shell to the player, and BlockingShellAbilityRoutine
 * shows and hides it during Fusion. Most abilities remove view.abilityIndicator and clear
 * isSpectral on the stored attack, then drive animation through view and sound through FMOD.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using NaughtyAttributes;
using Rewired;
using DG.Tweening;

public class TechHolder : MonoBehaviour
{
    public PlayerView view;
    public PlayerStats stats;
    public Player player;
    
    /// <summary>
    /// Holds the shell set aside between Eject (through PocketShell) and a later SummonShell; null
    /// means there is nothing to summon.
    /// </summary>
    [ReadOnly] public Shell pocketShell;
    [HideInInspector] public UmamiAttack attack;
    
    public GameObject shards;
    public ParticleSystem summonShockParticle;
    public ParticleSystem shockParticle;
    public ParticleSystem smokescreenParticle;
    
    public GameObject[] royalWave;
    public ProjectileEntity[] eelectrocute;
    public GameObject[] summonTentacle;
    public GameObject[] bubbly, munch;

    public Shell[] spectralShell;

    public float shellAbilityCooldown;
    public static float shellAbilityCooldownTime;
    [HideInInspector] public ParticleSystem activeStaticParticle;
    [HideInInspector] public StaticShock activeStatic;

    /// <summary>
    /// Raised by each Ding. AnotherChance succeeds only while this is above zero, and it does not
    /// lower it.
    /// </summary>
    public int dingCounter;
    public float dingCounterExplodeWindow;
    public float dingTimerStart;
        
    [HideInInspector] public Shards activeShards;

    /// <summary>
    /// Set when the shard loop sound starts, so ShardsRoutine plays that sound only while it is
    /// false. Nothing in this class sets it back to false.
    /// </summary>
    public bool shardLoopPlaying;

    // The passive techs the player holds (ReverseThirdHit: a dispatch heals half again as much)
    public enum TechName { ReverseThirdHit }

    // A tech is held while one of the save's umami slots has it equipped
    public static bool Get(TechName tech)
    {
        // Matching uses the member's name string, so a TechName renamed without matching slot
        // names in the save no longer counts as held.
        return System.Array.Exists(CrabFile.current.unlocks.umamiSlots, slot => slot.name == tech.ToString());
    }

    /// <summary>
    /// When a GUIManager exists, records the last input device used: mouseState 1 for mouse and
    /// keyboard, 2 otherwise. It then copies the stats' verdict onto player.isMouseKeyboard.
    /// </summary>
    public void Start()
    {
        if (GUIManager.instance != null)
        {
            if (player.InputLastActiveMouseAndKeyboard())
            {
                stats.mouseState = 1;
            }
            else
            {
                stats.mouseState = 2;
            }

            player.isMouseKeyboard = stats.IsMouseAndKeyboard();
        } 

        Debug.Log(player.isMouseKeyboard);
    }

    public bool InvokeTech(UmamiAttack attack)
    {
        // Stored so ability methods can clear isSpectral on this attack when they remove the
        // indicator. Calling those methods without InvokeTech leaves them acting on whichever
        // attack was stored last.
        this.attack = attack;

        // Cases ending in break reach the final return false even though their ability ran, so the
        // caller sees false for them. Only cases that return from inside the switch report
        // success.
        switch (attack.shellTech)
        {
            default:
                Debug.LogError("WARNING NO ATTACK FOUND");
                break;
            // In Fusion, PopOff summons the pocketed shell; in any other state it is an
            // AnotherChance. When the first call returns false, the second call sees the same
            // state and returns false as well.
            case ShellTech.PopOff:
                if (stats.shellState == PlayerStats.ShellState.Fusion)
                {
                    if (SummonShell() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("PopOff", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return SummonShell();
                    }

                    
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("PopOff", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Shellshock:
                StartCoroutine(ShellshockRoutine());
                break;
            // In Frenzy, Overdrive always fires and reports true; in any other state the result
            // depends on AnotherChance.
            case ShellTech.Overdrive:
                if (stats.shellState == PlayerStats.ShellState.Frenzy)
                {
                    Overdrive();
                    StartCoroutine(BlockingShellAbilityRoutine("Overdrive", 0f, 1f));
                    return true;
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Overdrive", 0f, 1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Eject:
                Eject();
                StartCoroutine(BlockingShellAbilityRoutine("Eject", 0.6f));
                break;
            case ShellTech.Munch:
                Munch();
                break;
            case ShellTech.Shards:
                if (stats.shellState == PlayerStats.ShellState.Shatter)
                {
                    if (Shards() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Shards", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return Shards();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Shards", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Stomp:
                Stomp();
                break;
            case ShellTech.Cleanse:
                Cleanse();
                break;
            case ShellTech.Decoy:
                Decoy();
                break;
            // Juggernaut needs Bulwark. Its method always returns true, so the second call is not
            // reached.
            case ShellTech.Juggernaut:
                if (stats.shellState == PlayerStats.ShellState.Bulwark)
                {
                    if (Juggernaut() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return Juggernaut();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Juggernaut", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Bubbly:
                Bubbly();
                break;
            case ShellTech.Freeze:
                Freeze();
                break;
            // DrunkenClaw needs the Juggernaut shell state, not Bulwark.
            case ShellTech.DrunkenClaw:
                if (stats.shellState == PlayerStats.ShellState.Juggernaut)
                {
                    if (DrunkenClaw() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return DrunkenClaw();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("DrunkenClaw", 0f, 1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Smokescreen:
                if (stats.shellState == PlayerStats.ShellState.Bandana)
                {
                    if (Smokescreen() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Smokescreen", 0f, 1.8f));
                        return true;
                    }
                    else
                    {
                        return Smokescreen();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Smokescreen", 0f, 1.8f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.MorningBuzz:
                MorningBuzz();
                break;
            // Fortify shares the Bulwark requirement; its AnotherChance fallback starts no
            // blocking routine.
            case ShellTech.Fortify:
                if (stats.shellState == PlayerStats.ShellState.Bulwark)
                {
                    if (Fortify() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return Fortify();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Twinkle:
                Twinkle();
                break;
            case ShellTech.Shoot:
                Shoot();
                break;
            // Rollout accepts either Bulwark or Juggernaut and reports true with no blocking
            // routine; only its fallback starts one.
            case ShellTech.Rollout:
                if (stats.shellState == PlayerStats.ShellState.Bulwark || stats.shellState == PlayerStats.ShellState.Juggernaut)
                {
                    Rollout();
                    return true;
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        StartCoroutine(BlockingShellAbilityRoutine("Rollout", 0f, 1.1f));
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.Ding:
                Ding();
                break;
            case ShellTech.PartyTime:
                // PartyTime and Probiotic both need Citadel, and their fallbacks report success
                // without an animation routine.
                if (stats.shellState == PlayerStats.ShellState.Citadel)
                {
                    PartyTime();
                    return true;
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            // SummonShell and AnotherChance pass their result through unchanged, whatever the
            // shell state.
            case ShellTech.SummonShell:
                return SummonShell();
            case ShellTech.TwistTop:
                TwistTop();
                break;
            case ShellTech.Probiotic:
                if (stats.shellState == PlayerStats.ShellState.Citadel)
                {
                    if (Probiotic() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return Probiotic();
                    }
                }
                else
                {
                    if (AnotherChance() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return AnotherChance();
                    }
                }
            case ShellTech.AnotherChance:
                return AnotherChance();
            case ShellTech.Twinkle2:
                Twinkle2();
                break;
        }
        return false;
    }

    /// <summary>
    /// Plays the Shellshock and PopOff overrides at half speed for 0.3 s, then calls BlockAttack.
    /// BlockAttack sets the speed to 0.5, but the next line returns it to 1, so the block motion
    /// runs at normal speed.
    /// </summary>
    public IEnumerator ShellshockRoutine()
    {
        view.OverrideAbilityAnims("Shellshock");
        view.OverrideAbilityAnims("PopOff");
        view.anim.speed = 0.5f;
        yield return new WaitForSeconds(0.3f);
        BlockAttack();
        view.anim.speed = 1f;
    }

    /// <summary>
    /// Fails with a warning when nothing is pocketed. Otherwise it places the pocketed shell at
    /// local (0, 8, 0), activates it, gives it to the player and clears pocketShell. A second
    /// summon then fails until Eject pockets a shell again.
    /// </summary>
    public bool SummonShell()
    {
        if (pocketShell == null)
        {
            Debug.LogWarning(" WARNING, NO SHELL TO SUMMON!!");
            return false;
        }
        else
        {
            shardLoopPlaying = true;
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shardLoop, gameObject);
            ParticleSystem summonPS = Instantiate(summonShockParticle, view.player.currentShell.transform);
            pocketShell.transform.localPosition = new Vector3(0, 8, 0);
            pocketShell.gameObject.SetActive(true);
            view.player.TakeShell(pocketShell.gameObject);
            pocketShell = null;
            StartCoroutine(BlockingShellAbilityRoutine("PopOff", 0f, 1.1f));
            return true;
        }
    }

    /// <summary>
    /// Succeeds only after at least one Ding. The stun goes to the EnemyView found above the
    /// player's focus target. With no EnemyView there, the sound still plays and true is still
    /// returned.
    /// </summary>
    public bool AnotherChance()
    {
        if (dingCounter == 0)
        {
            return false;
        }
        else
        {
            AudioManager.PlayOneShot(FMODEvents.instance.grappleShotImpactQuick, view.gameObject);
            
            EnemyView enemyView = player.focusTarget.GetComponentInParent<EnemyView>();
            
            if (enemyView != null)
            {
                enemyView.entity.GetStunned();
            }
            
            return true;
        }       
    }

    /// <summary>
    /// Each Ding adds one to dingCounter, which is what lets AnotherChance succeed. The shock
    /// particle is removed after 0.8 s.
    /// </summary>
    public void Ding()
    {
        Debug.LogError("Running Ding");
        ParticleSystem shockPS = Instantiate(shockParticle, view.player.playerTr.transform);
        shockPS.transform.localPosition = new Vector3(0, 0, 0);
        dingCounter++;
        Destroy(shockPS.gameObject, 0.8f);
        view.OverrideAbilityAnims("Shellshock");
        view.OverrideAbilityAnims("PopOff");
        view.anim.speed = 0.5f;
    }

    public void Bubbly()
    {
        view.OverrideAbilityAnims("Sploosh");
        ParticleSystem shockPS = Instantiate(shockParticle, view.player.model.transform);
        Destroy(shockPS.gameObject, 0.8f);
        
        AudioManager.PlayOneShot(FMODEvents.instance.slimeStep, gameObject);
        
        int i = 1;

        // i starts at 1 and grows by one per prefab. With no forward/back input, each prefab
        // spawns once at 2·i units along lastMoveDir; three prefabs land 2, 4 and 6 ahead. With
        // input, each spawns twice, i units ahead and i behind (±1, ±2, ±3). Height stays at the
        // view's y.
        foreach (var sfx in bubbly)
        {
            if (view.player.InputDirection.z == 0)
            {
                Vector3 position = new Vector3(view.transform.position.x + (view.lastMoveDir.x * i * 2),
                    view.transform.position.y, view.transform.position.z + (view.lastMoveDir.z * i * 2));
                Instantiate(sfx, position, view.transform.rotation);
            }
            else
            {
                Vector3 position1 = new Vector3(view.transform.position.x + (view.lastMoveDir.x * i * 1),
                    view.transform.position.y, view.transform.position.z + (view.lastMoveDir.z * i * 1));
                
                Vector3 position2 = new Vector3(view.transform.position.x + (view.lastMoveDir.x * i * -1),
                    view.transform.position.y, view.transform.position.z + (view.lastMoveDir.z * i * -1));
                
                Instantiate(sfx, position1, view.transform.rotation);
                Instantiate(sfx, position2, view.transform.rotation);
            }
            i++;
        }
    }

    /// <summary>
    /// Adds a flat 19 umami; InvokeTech calls this only in Frenzy.
    /// </summary>
    public void Overdrive()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        player.umami += 19f;
        // Removing the indicator also clears isSpectral on the attack InvokeTech stored. The same
        // step recurs in most abilities below.
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        view.OverrideAbilityAnims("Overdrive");
        view.anim.speed = 0.75f;
        ParticleSystem shockPS = Instantiate(shockParticle, view.player.playerTr.transform);
        shockPS.transform.localPosition = new Vector3(0, 4, 0);
        Destroy(shockPS.gameObject, 0.8f);
    }

    public void Munch()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        // Raises starting health and current health by the same 0.5.
        player.startingHealth += 0.5f;
        view.player.health += 0.5f;
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        view.OverrideAbilityAnims("Munch");
        ParticleSystem shockPS = Instantiate(shockParticle, view.player.model.transform);
        Destroy(shockPS.gameObject, 0.8f);
    }

    /// <summary>
    /// Allows only one shard object, tracked through activeShards; a call while one exists warns
    /// and returns false.
    /// </summary>
    public bool Shards()
    {
        if (activeShards == null)
        {
            StartCoroutine(ShardsRoutine());
            return true;
        }
        else
        {
            Debug.LogWarning(" YOU CAN ONLY HAVE ONE SHARD AT A TIME!");
            return false;
        }
    }

    /// <summary>
    /// After 0.3 s, places a shard at the current shell's position with up to 1 unit of random
    /// offset on x and z. It sizes the shard from its own base lengths, gives it the player stats
    /// and its starting position, and schedules flashing 8 s later.
    /// </summary>
    public IEnumerator ShardsRoutine()
    {
        view.OverrideAbilityAnims("Shards");

        if (shardLoopPlaying == false)
        {
            shardLoopPlaying = true;
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shardLoop, gameObject);
        }

        yield return new WaitForSeconds(0.3f);
        GameObject newShard = Instantiate(shards,
            new Vector3(view.player.currentShell.transform.position.x + Random.Range(-1f, 1f), view.player.currentShell.transform.position.y,
                view.player.currentShell.transform.position.z + Random.Range(-1f, 1f)), Quaternion.identity);
        activeShards = newShard.GetComponent<Shards>();
        activeShards.transform.localScale = new Vector3(activeShards.baseXLength, activeShards.baseYLength,
            activeShards.baseZLength);
        activeShards.playerStats = stats;
        activeShards.oldPos = activeShards.transform.position;
        StartCoroutine(FlashShardsRoutine(activeShards, 8));
        
    }

    /// <summary>
    /// lifeTime is in seconds. Once it elapses, the shard is marked as flashing and the flash sound
    /// plays.
    /// </summary>
    public IEnumerator FlashShardsRoutine(Shards activeShards, float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);
        activeShards.isFlashing = true;
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellFlash, gameObject);
    }

    public void Stomp()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.hammerImpact, gameObject);
        // Assigns 2 rather than adding, so repeated Stomps do not stack hammer charges.
        stats.hammerCount = 2;
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        view.OverrideAbilityAnims("Stomp");
    }

    public void Cleanse()
    {
        // Only Confused and ImMixedUp are reset to Normal. In other states the sounds, particle
        // and animation still play.
        if (stats.confusionState == PlayerStats.ConfusionState.Confused || stats.confusionState == PlayerStats.ConfusionState.ImMixedUp)
        {
            stats.confusionRid = true;
            stats.confusionState = PlayerStats.ConfusionState.Normal;
        }
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.gemFlash, gameObject);
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        ParticleSystem summonPS = Instantiate(summonShockParticle, view.player.currentShell.transform);
        view.OverrideAbilityAnims("Cleanse");
        view.anim.speed = 0.75f;
    }

    public void BlockAttack()
    {
        view.OverrideAbilityMotion("PopOff");
        view.anim.speed = 0.5f;
    }

    /// <summary>
    /// Spawns every bubbly prefab at one spot, 0.3 up and 0.7 along lastMoveDir.
    /// </summary>
    public void TwistTop()
    {
        AudioManager.PlayOneShot(FMODEvents.instance.slimeStep, gameObject);

        foreach (var sfx in bubbly)
        {
            Instantiate(sfx, view.transform.position + new Vector3(0,0.3f,0) + (view.lastMoveDir * 0.7f), view.transform.rotation);
        }
    }

    /// <summary>
    /// Both sounds play before the shell check, so they play even when the player has no shell.
    /// Otherwise the shell is pocketed for SummonShell, and the current shell rises to local (0, 8,
    /// 0).
    /// </summary>
    public void Eject()
    {
        AudioManager.PlayOneShot(FMODEvents.instance.shellEjectStep, gameObject);
        
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellEject, gameObject);

        Shell shell = view.player.shell;
        if (shell == null) return;
        PocketShell(shell);
        StartCoroutine(EjectSequence());
    }

    /// <summary>
    /// Has three outcomes. If the confusion component reports confused, confusion is cured. A
    /// Normal confusion state becomes Confused, and in OriginalSpectral it also swaps in
    /// spectralShell[3]. Any other stats.confusionState while not confused does nothing.
    /// </summary>
    public void Twinkle()
    {
        if (view.player.confusionComponent.isConfused)
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.twinkle, gameObject);
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
            if (view.abilityIndicator != null)
            {
                Destroy(view.abilityIndicator);
                attack.isSpectral = false;
            }
            
            stats.confusionRid = true;
            stats.confusionState = PlayerStats.ConfusionState.Normal;
            
            view.player.confusionComponent.CureConfusionEffect();
        }
        else if (stats.confusionState == PlayerStats.ConfusionState.Normal)
        {
            if (stats.shellState != PlayerStats.ShellState.OriginalSpectral)
            {
                FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.twinkle, gameObject);
                FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
                if (view.abilityIndicator != null)
                {
                    Destroy(view.abilityIndicator);
                    attack.isSpectral = false;
                }

                stats.confusionState = PlayerStats.ConfusionState.Confused;
                stats.confusionRecently = true;
            
                view.player.confusionComponent.SetConfusionEffect();
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.twinkle, gameObject);
                FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
                if (view.abilityIndicator != null)
                {
                    Destroy(view.abilityIndicator);
                    attack.isSpectral = false;
                }
                
                stats.confusionState = PlayerStats.ConfusionState.Confused;
                stats.confusionRecently = true;
            
                view.player.confusionComponent.SetConfusionEffect();

                // Needs at least four spectral shells and an assigned activeStaticParticle. The
                // spectral shell goes straight to the player, while pocketShell keeps pointing at
                // it.
                pocketShell = spectralShell[3];
                Player.onShellChange?.Invoke(spectralShell[3]);
                Destroy(activeStaticParticle.gameObject);
                view.player.TakeShell(pocketShell.gameObject);
            }

        }
    }
    
    /// <summary>
    /// Toggles confusion like Twinkle, but both branches equip spectralShell[0] and destroy
    /// activeStaticParticle, so that particle must be assigned on every call.
    /// </summary>
    public void Twinkle2()
    {
        if (view.player.confusionComponent.isConfused)
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.twinkle, gameObject);
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
            if (view.abilityIndicator != null)
            {
                Destroy(view.abilityIndicator);
                attack.isSpectral = false;
            }

            stats.confusionRid = true;
            stats.confusionState = PlayerStats.ConfusionState.Normal;
            
            view.player.confusionComponent.CureConfusionEffect();
            
            pocketShell = spectralShell[0];
            Player.onShellChange?.Invoke(spectralShell[0]);
            Destroy(activeStaticParticle.gameObject);
            view.player.TakeShell(pocketShell.gameObject);
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.twinkle, gameObject);
            FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
            if (view.abilityIndicator != null)
            {
                Destroy(view.abilityIndicator);
                attack.isSpectral = false;
            }

            stats.confusionState = PlayerStats.ConfusionState.Confused;
            stats.confusionRecently = true;
            
            view.player.confusionComponent.SetConfusionEffect();

            pocketShell = spectralShell[0];
            Player.onShellChange?.Invoke(spectralShell[0]);
            Destroy(activeStaticParticle.gameObject);
            view.player.TakeShell(pocketShell.gameObject);
        }
    }

    /// <summary>
    /// For whole-number atk, damage is atk − 2 held between 2 and 6. For example, 4 or less gives
    /// 2, 6 gives 4, and 8 or more gives 6.
    /// </summary>
    public void Shoot()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        ProjectileEntity shot = Instantiate(eelectrocute[0], view.player.Head.transform.position + new Vector3(0,1,0), view.transform.rotation);
        
        foreach (var sfx in munch)     
        {
            Instantiate(sfx, view.player.Head.transform.position + new Vector3(0,1,0), view.transform.rotation);
        }

        if (player.atk <= 4)
        {
            shot.hitbox.damage = 2f;
        }
        else if (player.atk == 5)
        {
            shot.hitbox.damage = 3f;
        }
        else if (player.atk == 6)
        {
            shot.hitbox.damage = 4f;
        }
        else if (player.atk == 7)
        {
            shot.hitbox.damage = 5f;
        }
        else if (player.atk >= 8)
        {
            shot.hitbox.damage = 6f;
        }

        shot.Spawn();
        // Fired along the head's forward direction with no distance limit.
        shot.Go(view.player.Head.transform.forward, Mathf.Infinity, 8);
    }

    /// <summary>
    /// First applies the animation override for s and waits delay, then stops if a cutscene is
    /// running. Otherwise it runs PopOff motion for 0.2 s, then s motion for forcedBlockTime with
    /// the pocketed shell shown in Fusion, then PopOff motion again, and calls AndDone after 3 s.
    /// With delay 0 and forcedBlockTime 1.1, AndDone runs 4.3 s after the start. The cutscene check
    /// happens only once.
    /// </summary>
    public IEnumerator BlockingShellAbilityRoutine(string s, float delay = 0.3f, float forcedBlockTime = 0.7f)
    {
        view.OverrideAbilityAnims(s);
        yield return new WaitForSeconds(delay);

        if (player.inCutscene)
        {
            yield break;
        }

        view.OverrideAbilityMotion("PopOff");
        yield return new WaitForSeconds(0.2f);
        if (stats.shellState == PlayerStats.ShellState.Fusion)
        {
            if (pocketShell != null)
            {
                pocketShell.gameObject.SetActive(true);
            }
        }
        view.OverrideAbilityMotion(s);
        yield return new WaitForSeconds(forcedBlockTime);
        if (stats.shellState == PlayerStats.ShellState.Fusion)
        {
            if (pocketShell != null)
            {
                pocketShell.gameObject.SetActive(false);
            }
        }
        view.OverrideAbilityMotion("PopOff");
        yield return new WaitForSeconds(3f);
        view.AndDone();
    }

    public void Rollout()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.woosh, gameObject);
        StartCoroutine(FloatRoutine());
    }

    /// <summary>
    /// Lerps the current shell's local position to (0, 8, 0) over 0.15 s; at 60 fps t grows by
    /// about 0.11 per frame, roughly ten frames. The final assignment snaps to the exact end,
    /// because the last t used is at most 1 and usually short of it.
    /// </summary>
    public IEnumerator EjectSequence()
    {
        Vector3 descentStart = view.player.currentShell.transform.localPosition;
        Vector3 descentEnd = new Vector3(0, 8, 0);
        float descent = 0.15f;
        float descentT = 0;
        while (descentT <= 1)
        {
            view.player.currentShell.transform.localPosition = Vector3.Lerp(descentStart, descentEnd, descentT);
            descentT += Time.deltaTime / descent;
            yield return true;
        }
        view.player.currentShell.transform.localPosition = descentEnd;
    }

    /// <summary>
    /// Uses the same lerp pattern in two legs: 0.3 s up to local (0, 5, 0), a 1 s hold, then 0.3 s
    /// to (0, 8, 0). Each leg ends with an exact snap.
    /// </summary>
    public IEnumerator FloatRoutine()
    {
        Vector3 descentStart = view.player.currentShell.transform.localPosition;
        Vector3 take0 = new Vector3(0, 5f, 0);
        Vector3 descentEnd = new Vector3(0, 8f, 0);
        float descent = 0.3f;
        float descentT = 0;
        while (descentT <= 1)
        {
            view.player.currentShell.transform.localPosition = Vector3.Lerp(descentStart, take0, descentT);
            descentT += Time.deltaTime / descent;
            yield return true;
        }
        view.player.currentShell.transform.localPosition = take0;
        yield return new WaitForSeconds(1);
        descentT = 0;
        while (descentT <= 1)
        {
            view.player.currentShell.transform.localPosition = Vector3.Lerp(take0, descentEnd, descentT);
            descentT += Time.deltaTime / descent;
            yield return true;
        }
        view.player.currentShell.transform.localPosition = descentEnd;
    }
    
    /// <summary>
    /// activeStaticParticle and activeStatic must be assigned before this call. It activates both
    /// and binds the static to the player model for the given tech.
    /// </summary>
    public void InitializePooledParticle(ShellTech shellTech)
    {
        activeStaticParticle.gameObject.SetActive(true);
        activeStatic.gameObject.SetActive(true);
        activeStatic.Init(view.player.model.transform, shellTech);
    }

    /// <summary>
    /// Applies a proportional-derivative torque toward goalRot: the error angle in radians times
    /// strength, minus angular velocity times damp. It is applied as an acceleration, so rigidbody
    /// mass has no effect. Example: 90° off with strength 10 and no spin gives about 15.7 rad/s²
    /// about the error axis.
    /// </summary>
    public void StepTowardUprightForce(Rigidbody rb, Quaternion goalRot, float strength, float damp)
    {
        Quaternion rot = ShortestRotation(goalRot, rb.transform.rotation);
        rot.ToAngleAxis(out float angle, out Vector3 axis);
        Vector3 rotationTorque = axis * (angle * Mathf.Deg2Rad * strength) - rb.angularVelocity * damp;
        rb.AddTorque(rotationTorque, ForceMode.Acceleration);
    }
    
    public static Quaternion ShortestRotation(Quaternion a, Quaternion b) {
        // q and −q are the same rotation. Negating b when the dot product is not positive keeps
        // the angle later read by ToAngleAxis at 180° or less.
        return Quaternion.Dot(a, b) > 0 ? a * Quaternion.Inverse(b) : a * Quaternion.Inverse(Multiply(b, -1));
    }
     public static Quaternion Multiply(Quaternion input, float scalar)
    {
        // Scales all four components. With −1 it gives the same rotation from the opposite
        // hemisphere, which ShortestRotation relies on.
        return new Quaternion(input.x * scalar, input.y * scalar, input.z * scalar, input.w * scalar);
    }
    
    /// <summary>
    /// Stealth turns on at once; the repositioning happens in the routine after a short wait.
    /// </summary>
    public void Decoy()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        player.statusEffects.stealth = true;
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        StartCoroutine(ActivateDecoyRoutine());
    }
    
    public IEnumerator ActivateDecoyRoutine()
    {   
        view.OverrideAbilityAnims("Decoy");
        view.anim.speed = 0.75f;
        ParticleSystem summonPS = Instantiate(summonShockParticle, view.player.currentShell.transform);
        // The decoy character's position and rotation are read only after this wait.
        yield return new WaitForSeconds(0.01f);
        GameObject decoyShell = view.player.statusEffects.stealthDecoyCharacter.gameObject;
        view.nextPos.position = decoyShell.transform.position;
        view.player.currentShell.transform.position = view.nextPos.position;
        // Lays the shell at 268.9° about world X, at the decoy's position.
        view.player.currentShell.transform.rotation = Quaternion.AngleAxis(268.9f, Vector3.right);
        view.player.model.transform.localPosition = new Vector3(view.player.model.transform.localPosition.x, view.player.model.transform.localPosition.y, view.player.model.transform.localPosition.z);
        Vector3 foundEuler = decoyShell.transform.eulerAngles;
        view.additionalSneakTilt = 0;
        view.rotationalVelocity = 0;
        // Faces the decoy's yaw when it is non-zero. Otherwise it uses the last move heading:
        // lastMoveDir (1, 0, 0) gives Atan2(1, 0) = 90°.
        view.targetAngle = (foundEuler.y != 0) ? foundEuler.y : Mathf.Atan2(view.lastMoveDir.x, view.lastMoveDir.z) * Mathf.Rad2Deg;
        // The integer Range excludes its upper bound, so rand is 0 or 1 and the spin direction is
        // −1 or 1 with equal chance.
        int rand = Random.Range(0, 2);
        view.spinDir = (rand == 1) ? 1f : -1f;
    }

    /// <summary>
    /// Overwrites any shell already pocketed; Aside is applied only to the new one.
    /// </summary>
    public void PocketShell(Shell shell)
    {
        pocketShell = shell;
        shell.Aside();
    }
    
    /// <summary>
    /// Juggernaut, DrunkenClaw and Probiotic differ only in their sound. Each always returns true
    /// and uses the routine's default 0.3 s delay and 0.7 s block.
    /// </summary>
    public bool Juggernaut()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        AudioManager.PlayOneShot(FMODEvents.instance.playerDirtImpact, view.player.gameObject);
        StartCoroutine(BlockingShellAbilityRoutine("Shellshock"));
        return true;
    }
    
    public bool DrunkenClaw()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        AudioManager.PlayOneShot(FMODEvents.instance.grappleShotImpactQuick, view.gameObject);
        StartCoroutine(BlockingShellAbilityRoutine("Shellshock"));
        return true;
    }
    
    public bool Probiotic()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        AudioManager.PlayOneShot(FMODEvents.instance.grappleShotImpactQuick, view.gameObject);
        StartCoroutine(BlockingShellAbilityRoutine("Shellshock"));
        return true;
    }

    /// <summary>
    /// Plays the Munch animation with no delay and a 0.95 s block, and always returns true.
    /// </summary>
    public bool Fortify()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        AudioManager.PlayOneShot(FMODEvents.instance.swordPullImpact1, view.gameObject);
        StartCoroutine(BlockingShellAbilityRoutine("Munch", 0f, 0.95f));
        return true;
    }
    
    public void PartyTime()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        StartCoroutine(BlockingShellAbilityRoutine("Shellshock", 0f, 1.1f));
    }
    
    /// <summary>
    /// Stuns enemies within 2.5 units of a point 5 units ahead, limited to autoAimMask. Enemy is
    /// read from the collider's own object, so colliders on an enemy's child objects are skipped.
    /// An enemy with several colliders in range is stunned once per collider.
    /// </summary>
    public void Freeze()
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.shellCast, gameObject);
        ParticleSystem shockPS = Instantiate(shockParticle);
        shockPS.transform.position = view.transform.position + view.transform.forward * 5f;
        Destroy(shockPS.gameObject, 0.8f);
        view.OverrideAbilityAnims("Cleanse");

        Collider[] collidersInRange = Physics.OverlapSphere(shockPS.transform.position, 2.5f, stats.autoAimMask);
        
        foreach (Collider col in collidersInRange)
        {
            GameObject hitObject = col.gameObject;
            Enemy enemy = hitObject.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.GetStunned();
            }
        }
    }

    /// <summary>
    /// Cloud size and damage rise with atk in five tiers; for example, atk 6 gives scale 1.25 and
    /// damage 1. It lasts 10 s plus 0.15 s per unit of player mass, so mass 20 gives 13 s.
    /// </summary>
    public bool Smokescreen()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        ParticleSystem smokePS = Instantiate(smokescreenParticle);
        ProjectileEntity smoke = smokePS.GetComponent<ProjectileEntity>();
        smoke.Spawn();
        
        if (player.atk <= 4)
        {
            smokePS.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            smoke.hitbox.damage = 0.5f;
        }
        else if (player.atk == 5)
        {
            smokePS.transform.localScale = new Vector3(1f, 1f, 1f);
            smoke.hitbox.damage = 0.75f;
        }
        else if (player.atk == 6)
        {
            smokePS.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            smoke.hitbox.damage = 1f;
        }
        else if (player.atk == 7)
        {
            smokePS.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            smoke.hitbox.damage = 1.5f;
        }
        else if (player.atk >= 8)
        {
            smokePS.transform.localScale = new Vector3(2f, 2f, 2f);
            smoke.hitbox.damage = 2f;
        }
        smokePS.transform.position = view.transform.position + view.transform.forward * 4f;
        Destroy(smokePS.gameObject, 10f + (player.rb.mass * 0.15f));
        view.OverrideAbilityAnims("Shoot");
        view.anim.speed = 0.75f;
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.smokeCast, gameObject);
        return true;
    }

    /// <summary>
    /// Drops the second eelectrocute projectile 100 units above the player and activates every
    /// tentacle object. InvokeTech still reports false for this case.
    /// </summary>
    public bool MorningBuzz()
    {
        if (view.abilityIndicator != null)
        {
            Destroy(view.abilityIndicator);
            attack.isSpectral = false;
        }
        ProjectileEntity activeBuzz = Instantiate(eelectrocute[1], view.transform.position + new Vector3(0f, 100f, 0f), view.transform.rotation);
        activeBuzz.Spawn();
        view.OverrideAbilityAnims("Shoot");
        view.anim.speed = 0.75f;
        FMODUnity.RuntimeManager.PlayOneShotAttached(FMODEvents.instance.staticCast, gameObject);

        foreach (var tentacle in summonTentacle)
        {
            tentacle.SetActive(true);
        }
        
        return true;
    }

    /// <summary>
    /// Each member has an explicit number, so values stored as integers keep their meaning when
    /// members are added; 0 is None.
    /// </summary>
    public enum ShellTech
    {
        None = 0,
        PopOff = 1,
        Shellshock = 2,
        Overdrive = 3,
        Eject = 4,
        Munch = 5,
        Shards = 6,
        Stomp = 7,
        Cleanse = 8,
        Decoy = 9,
        Juggernaut = 10,
        Bubbly = 11,
        Freeze = 12,
        DrunkenClaw = 13,
        Smokescreen = 14,
        MorningBuzz = 15,
        Fortify = 16,
        Twinkle = 17,
        Shoot = 18,
        Rollout = 19,
        Ding = 20,
        PartyTime = 21,
        SummonShell = 22,
        TwistTop = 23,
        Probiotic = 24,
        AnotherChance = 25,
        Twinkle2 = 26,
    }
}
