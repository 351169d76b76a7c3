using UnityEngine;

// The player's movement state as the view and the items read it, synced from the Player each update
public class PlayerMotionState
{
    public class Data
    {
        public bool hasAerialSubstate, hasJump, hasWaterMove, hasDoubleJumped, luring;
        public Collider colliderDown;
        public Transform currentAimable;
        public int currentWeaponType = 1;
        public Vector3 feetLocation, gravity, gravityNormal = Vector3.up;
        public Quaternion rotTarget = Quaternion.identity;
    }

    public readonly Player player;
    public readonly Data data = new Data();

    public PlayerMotionState(Player player)
    {
        this.player = player;
    }

    public Vector2 GetMotionControlRaw()
    {
        return player.input != null ? player.input.GetMovementAxisController() : Vector2.zero;
    }

    public void Sync()
    {
        bool grounded = player.onGround;
        data.hasJump = grounded;
        data.hasAerialSubstate = !grounded;
        if (grounded) data.hasDoubleJumped = false;
        data.hasWaterMove = player.isSwimming;
        data.colliderDown = player.groundDetector != null && player.groundDetector.groundObject != null ? player.groundDetector.groundObject.GetComponent<Collider>() : null;
        data.feetLocation = player.transform.position;
        data.rotTarget = player.transform.rotation;
        // The thrown fork's body has no gravity: the throw has none to counteract, so the fork flies straight
        data.gravity = Vector3.zero;
        data.gravityNormal = -Physics.gravity.normalized;
    }
}

// What the current attack allows, set by the attack animations' events
public class AttackData
{
    public bool allowBuffer, allowCancel, canCancelAttack, canAerialAttack, allowAirSubstate, allowLunge, forceLunge;
    public Vector3 direction;
    public string guide = "";
    public UnityEngine.Events.UnityEvent combatEvents;
    public float hitPause;
}

public class CombatBuffsState
{
    public bool isDrinking;
}
