using UnityEngine;
using System;
using FMODUnity;

/// <summary>
/// Animator state behaviour for one player attack. On enter it builds the attack from the player's
/// buffered action, on update it tracks progress and applies the lunge, and on exit it may buffer
/// the next link of the chain.
/// </summary>
public class PlayerAttackBehavior : CharacterAttackBehavior {
    public string nextAttackChain;              // this is the animator chain that will proceed from the current one. If this is not changed, the current chain will terminate.
    public string heavyAlternate;               // this is the animator chain that will proceed from the current one, only while the alt attack button is held
    public float lungeForceMultiplier;          // this is a modifier for initial movement while attacking
    public float lungeForceTime;                // this is how long to apply that acceleration for , starting from attack begin
    public int umamiCostOverride;               // 0 for no override
    public Player _player;                       // there's no awake() in the animators

    public bool allowNonAttackCancelingByDefault;

    [SerializeField]
    public bool fullMoveWhileAttacking;
    [SerializeField]
    public bool customMoveWhileAttacking;
    [SerializeField]
    public bool fullLookWhileAttacking;
    [SerializeField]
    public float customMoveSpeedWhileAttacking; // you are 8f normally, but by default, you aren't allowed to move while attacking

    /// <summary>
    /// Movement is blocked unless one of the two move flags is set, so customMovement is always the
    /// exact opposite of blocksMovement.
    /// </summary>
    public override bool blocksMovement => !fullMoveWhileAttacking && !customMoveWhileAttacking;
    public override bool blocksLook => !fullLookWhileAttacking;
    public override bool customMovement => (fullMoveWhileAttacking || customMoveWhileAttacking);

    public override float customMoveSpeed => customMoveSpeedWhileAttacking;

    // The attack this state makes, at whom, and how far through its animation it is
    public Attack attack;
    public Entity target;
    public Attack.TriggerMode triggerMode;
    public string blendTree = "Blend Tree";     // The state the animator goes back to once the attack is done
    public bool targetBasedDodging;
    public float stateLength, progress;

    /// <summary>
    /// Also read in OnStateExit, so a chained attack copies its type, toll giver and speed from
    /// whatever is buffered at exit, not at enter.
    /// </summary>
    public Player.BufferedAction bufAct(Player player)
    {
        return player._bufferedAction;
    }

    // There's no Awake() in the animators: the behaviour takes on the player as it starts
    public void InitializeMode() {
        character = player;
        progress = 0f;
    }

    public bool IsNormalAttack()
    {
        return attack.attackType != Attack.AttackType.ALT;
    }

    public bool IsAttackComplete()
    {
        // progress is running time divided by the state length, so 1 means one full state length
        // has elapsed.
        return progress >= 1f;
    }

    // Pushes the player along its facing, fading out as the lunge time runs out
    public void Lunge(float timeLeft, float multiplier) {
        player.rb.AddForce(player.transform.forward * multiplier * (timeLeft / lungeForceTime), ForceMode.Acceleration);
    }
    /// <summary>
    /// Falls back to Player.instance whenever the field is unset or its object is destroyed.
    /// </summary>
    public Player player {
        get {
            if (!_player) _player = Player.instance;
            return _player;
        }
        set {
            _player = value;
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Player.BufferedAction buffer = bufAct(player);
        // Taken before the switch, so it is recorded even when the attack is refused below.
        triggerMode = buffer.attackTriggerMode;

        InitializeMode();
        // Any action type not listed falls through to melee.
        switch (buffer.bufType) {
            default:
            case Player.BufferedAction.ACTIONTYPE.MELEE:
                // Refusal only applies with a nonzero override. For example, umami 5 with override
                // 5 gives 0 and the attack is refused, while umami 6 goes ahead. A refused attack
                // leaves attack null, skips the bonus clips below, and OnStateUpdate sends the
                // animator back to the blend tree.
                if (player.umami - umamiCostOverride <= 0 && !buffer.attackType.noUmamiRequirement() && umamiCostOverride != 0) {
                    player._attacking = false;
                    attack = null;
                    target = null;
                    return;
                }
                player.SetMomentum(0);
                target = buffer.target;
                animator.CrossFadeInFixedTime(buffer.attackChain, player.blendTime, -1, 0);
                player.animator.SetFloat("attackSpeed", buffer.attackSpeed);
                attack = new Attack(
                    buffer.attackType,
                    buffer.attackChain,
                    buffer.attackTollGiver,
                    player,
                    []                             //    there isnt a use case yet
                );
                player._alertLocationDefault = true;
                break;
            case Player.BufferedAction.ACTIONTYPE.SPEAR:
                player.animator.CrossFadeInFixedTime(buffer.attackChain, player.blendTime, -1, 0);
                player.animator.SetFloat("attackSpeed", buffer.attackSpeed);
                // Spear attacks are always ALT with a fixed chain and toll of 6, whatever the
                // buffer holds. IsNormalAttack is then false, so the lunge is unscaled and no
                // heavy alternate can follow.
                attack = new Attack(
                    Attack.AttackType.ALT,
                    "altAttackChain",
                    6,
                    player,
                    []
                );
                player._alertLocationDefault = true;
                break;
        }

        // Runs after either branch has built the attack, so melee and spear attacks both get the
        // bonus clips.
        for (int i = 0; i < player.bonusAttackClips.Count; i++) {
            attack.effects.Add(player.bonusAttackClips[i]);
        }

        attack.releaseDodgeUI = (targetBasedDodging);
        player.beingSoftDamage = true;

        // OnStateExit reads player.activeAttack, so it must be set before the state can exit.
        player.activeAttack = attack;

        player._attacking = true;


    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // A refused attack never runs: the state leaves for the blend tree on its first update.
        if (attack == null) {
            animator.Play(blendTree);
            return;
        }
        attack.runningTime += Time.deltaTime;
        stateLength = animator.GetCurrentAnimatorStateInfo(0).length;
        // Measured against layer 0's current state, whatever layer this behaviour sits on. Running
        // time 0.3 over length 0.6 gives progress 0.5.
        progress = attack.runningTime / animator.GetCurrentAnimatorStateInfo(0).length;


        // force acceleration curve
        if (attack.runningTime <= lungeForceTime) {
            // Normal attacks scale the lunge by their type's multiplier; ALT attacks use the plain
            // multiplier.
            if (IsNormalAttack()) Lunge(lungeForceTime - attack.runningTime, lungeForceMultiplier * attack.attackType.trueMultiplier());
            else Lunge(lungeForceTime - attack.runningTime, lungeForceMultiplier);
        }

        // Runs after running time and progress have advanced, and before the completion check.
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (IsAttackComplete()) {
            // The state leaves for the blend tree itself once a full length has passed, without
            // waiting for an animator transition.
            animator.Play(blendTree);
        }

    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // dontSetChain is one-shot: it is cleared here, and the early return also skips the
        // interrupted reset, the attackSpeed reset and the sound alert at the end.
        if (player.dontSetChain) {
            player.dontSetChain = false;
            target = null;
            return;
        }
        if (player.interrupted) target = null;
        // Chaining needs an uninterrupted attack with a target. nextAttackChain wins over
        // heavyAlternate, which also needs the alt button held and umami left above the toll.
        if (!player.interrupted && target != null) {
            if (nextAttackChain != null && nextAttackChain != "") {
                player.BufferAction(new Player.BufferedAction(bufAct(player).attackType, nextAttackChain, bufAct(player).attackTollGiver, player.triggerMode, target, 0f, 0f, bufAct(player).attackSpeed));
            }
            else if (IsNormalAttack() && player.UnityButtonInput.AltAttackHeld() && heavyAlternate != null && heavyAlternate != "" && player.umami - attack.tollOnUse > 0)
                player.BufferAction(new Player.BufferedAction(Player.BufferedAction.ACTIONTYPE.MELEE, heavyAlternate));
            // Only reached inside the chaining branch, so an interrupted or untargeted ALT attack
            // leaves attackNumber as it was.
            if (player.activeAttack.attackType.Equals(Attack.AttackType.ALT)) {
                player.animator.SetInteger("attackNumber", 0);
            }
        }


        // Restores neutral values on every exit except the dontSetChain path.
        player.interrupted = false;
        player.animator.SetFloat("attackSpeed", 1);
        player.AlertSoundEmitters();
    }
}
