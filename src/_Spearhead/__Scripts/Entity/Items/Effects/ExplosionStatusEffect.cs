/*
 * Fires an explosion at the target on apply and throws the player away from it. The player gets an
 * upward and a sideways velocity change, a knockback modifier and a cost of 5 umami; the base
 * OnApplied is never called.
 */
using UnityEngine;

public class ExplosionStatusEffect : StatusEffect
{
    public GameObject explosion;

    public float jumpForce;
    public float knockback;

    public override void OnApplied(Entity target)
    {
        floatingTimer = 0;

        Vector3 direction = player.model.transform.position - target.transform.position;
        // The vertical component is replaced by the target's height rather than zeroed.
        direction.y = target.transform.position.y;

        var expl = Instantiate(explosion, target.transform.position, Quaternion.identity);
        expl.GetComponent<MashBuddyExplosion>().damagingEntity = target;
        expl.GetComponent<MashBuddyExplosion>().direction = direction;

        player.rb.AddForce(Vector3.up * jumpForce, ForceMode.VelocityChange);

        player.modifierSource.AddModifier(ModifierType.KNOCKBACK, new Modifier(-300, ModifierOperation.ADD, 50, this));
        // The push uses three quarters of knockback along the normalised direction.
        player.rb.AddForce(direction.normalized * knockback * 0.75f, ForceMode.VelocityChange);

        player.ChangeUmami(-5);

        // The effect takes the last child of the target's Effect Anchor as its particle system, so
        // that child must have one.
        particleSystem = (target.transform.Find("Effect Anchor").transform
            .GetChild(target.transform.Find("Effect Anchor").transform.childCount - 1).GetComponent<ParticleSystem>());

        applied = false;
    }

    public override void UpdateEffect(Entity target)
    {
        //do nothing
    }

    public override void OnRemoved(Entity target)
    {
    }
}
