using UnityEngine;

// A crystal spike that bursts out of the ground where it is summoned and shatters after its lifetime or when it dies
public class CrystalSummon : Entity
{
    public float lifetime = 5f;

    public void Summon()
    {
        gameObject.SetActive(true);
        Destroy(gameObject, lifetime);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
        Destroy(gameObject);
    }
}
