using UnityEngine;

public class FreezeOnHit : MonoBehaviour
{
    public Hitbox hitbox;

    // The freeze on hit was intending to be called by harmable_ex, instead of Hitbox. 
    // Rather than writing a new hitbox type, this class listens to a normal Hitbox.
    // Due to this, it needs to subscribe OnEnable and unsubscribe OnDisable to receive hits from the stock Hitbox.cs

    public void OnEnable()
    {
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
        if (e.target as KrilHead != null && Player.instance.stateNum == (int)Character.STATE.BOUNCE)
        {
            e.target.stateTimer = 0;
            e.target.hitStun = 10f;
            e.target.ApplyEffect(new Freeze(2.5f, .1f));
        }
        else if (e.target as Enemy != null && e.target.tags.Contains("FrostyImmune") == false)
        {
            e.target.hitStun = 10f;
            e.target.ApplyEffect(new Freeze(2.5f, .1f));
        }
        
    }

}
