/*
 * Copies the player's state flags into read-only inspector fields, grouped by topic, so they can
 * be watched during play. Update refreshes every field from the player each frame. The fields are
 * snapshots only, and editing them changes nothing on the player.
 */
using UnityEngine;
using NaughtyAttributes;

public class PlayerDebug : MonoBehaviour {
    public Player _p;
    /// <summary>
    /// Falls back to Player.instance the first time it is read while _p is unset, then reuses that
    /// cached reference.
    /// </summary>
    public Player player {
        get {
            if (_p == null) _p = Player.instance;
            return _p;
        }
    }

    [BoxGroup("Basics")]
    [ReadOnly] public bool stunned;
    [BoxGroup("Basics")]
    [ReadOnly] public bool blocking;
    [BoxGroup("Basics")]
    [ReadOnly] public bool nakedBlocking;
    [BoxGroup("Basics")]
    [ReadOnly] public bool swappingShell;
    [BoxGroup("Basics")]
    [ReadOnly] public bool prone;
    [BoxGroup("Basics")]
    [ReadOnly] public bool canBlock;
    [BoxGroup("Basics")]
    [ReadOnly] public bool controlsLocked;
    [BoxGroup("Basics")]
    [ReadOnly] public bool inputEnabled;
    [BoxGroup("Basics")]
    [ReadOnly] public bool drinking;
    [BoxGroup("Basics")]
    [ReadOnly] public bool grabbingItem;
    [BoxGroup("Buffering")]
    [ReadOnly] public Player.BufferedAction.ACTIONTYPE bufferedActionType;
    [BoxGroup("Buffering")]
    [ReadOnly] public bool hasBufferedAction;
    [BoxGroup("Dodging")]
    [ReadOnly] public bool dodging;
    [BoxGroup("Dodging")]
    [ReadOnly] public bool isStepbackDodge;
    [BoxGroup("Dodging")]
    [ReadOnly] public bool dodgeInvincibility;
    [BoxGroup("Attacking")]
    [ReadOnly] public bool attacking;
    [BoxGroup("Attacking")]
    [ReadOnly] public string nextAttackChain;
    [BoxGroup("Spear")]
    [ReadOnly] public bool fishing;
    [BoxGroup("Spear")]
    [ReadOnly] public bool throwingSpear;
    [BoxGroup("Spear")]
    [ReadOnly] public bool retractingSpear;
    [BoxGroup("Spear")]
    [ReadOnly] public bool grappling;
    [BoxGroup("Spear")]
    [ReadOnly] public PlayerSpear currentSpear;

    /// <summary>
    /// Values are as of this component's Update, so anything that changes on the player later in
    /// the same frame only shows up on the next frame.
    /// </summary>
    public void Update() {
        stunned = player._stunned;
        blocking = player.blocking;
        nakedBlocking = player.nakedBlocking;
        swappingShell = player.swappingShell;
        prone = player._prone;
        canBlock = player.canBlock;
        drinking = player._drinking;
        grabbingItem = player._grabbingItem;
        controlsLocked = player.controlsLocked;
        // Reads the input component's enabled flag through Player.instance directly, not through
        // the cached player property.
        inputEnabled = Player.instance.UnityButtonInput.enabled;

        // Only the buffered action's active flag and type are mirrored, not its chain or its
        // target.
        hasBufferedAction = player._bufferedAction.active;
        bufferedActionType = player._bufferedAction.bufType;

        dodging = player.inDodge;
        isStepbackDodge = player.stepbackDodge;
        dodgeInvincibility = player.dodgeInvincibility;

        attacking = player.isAttacking;

        fishing = player.spearFishing;
        throwingSpear = player.throwingSpear;
        retractingSpear = player.retractingSpear;
        grappling = player.isGrappling;
        currentSpear = player.currentSpear;

    }
}
