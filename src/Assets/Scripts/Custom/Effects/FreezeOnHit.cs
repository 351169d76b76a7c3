using UnityEngine;

public class FreezeOnHit : MonoBehaviour
{
    public Hitbox hitbox;

    // The freeze on hit was intending to be called by harmable_ex, instead of Hitbox. 
    // Rather than writing a new hitbox type, this class listens to a normal Hitbox.
    // Due to this, it needs to subscribe OnEnable and unsubscribe OnDisable to receive hits from the stock Hitbox.cs

    public void OnEnable()
    {
        // With no hitbox, both handlers log and return, so subscribe and unsubscribe stay matched.
        if (hitbox == null)
        {
            Debug.LogError("Freeze On Hit Hitbox is null!");
            return;
        }
        hitbox.OnHit += ProcessEntityHit;
    }
    public void OnDisable()
    {
        if (hitbox == null)
        {
            Debug.LogError("Freeze On Hit Hitbox is null!");
            return;
        }
        hitbox.OnHit -= ProcessEntityHit;
    }
    public void ProcessEntityHit(HitEvent e)
    {
        // Players are frozen only while in the bounce state; the state timer is reset before the
        // stun.
        if (e.target as Player != null && Player.instance.stateNum == (int)Character.STATE.BOUNCE)
        {
            Player.instance.stateTimer = 0;
            Player.instance.GetStunned();
            // 2.5 seconds at slowdown 0.1, which removes about 16% of the character's speed.
            e.target.statusEffects.AddStatusEffect(new Freeze(2.5f, .1f));
        }
        else if (e.target as Enemy != null && e.target.CompareTag("FrostyImmune") == false)
        {
            ((Enemy)e.target).GotStunned(10f);
            // Enemies tagged FrostyImmune get neither the stun nor the freeze.
            e.target.statusEffects.AddStatusEffect(new Freeze(2.5f, .1f));
        }
        
    }

}
