using UnityEngine;

public class ExplosionStatusEffect : StatusEffect
{
    public GameObject explosion;

    public float jumpForce;
    public float knockback;

    public override void OnApplied(Entity target)
    {
        floatingTimer = 0;

        Vector3 direction = player.skinMeshes.transform.position - target.transform.position;
        direction.y = target.transform.position.y;

        var expl = Instantiate(explosion, target.transform.position, Quaternion.identity);
        expl.GetComponent<MashBuddyExplosion>().damagingEntity = target;
        expl.GetComponent<MashBuddyExplosion>().direction = direction;

        player.AddJumpState(new AirbornState(jumpForce, player, JumpCancelable.JumpCancelTypes.BufferableJump), false);

        player.modifierSource.AddModifier(ModifierType.KNOCKBACK, new Modifier(-300, ModifierOperation.ADD, 50, this));
        player.AddState(new KnockbackState(direction, knockback * 0.75f, 0.5f, player), false);

        player.resources.CreateInkDeplete(5, transform.position);

        effectParticles.Add(target.transform.Find("Effect Anchor").transform
            .GetChild(target.transform.Find("Effect Anchor").transform.childCount - 1).GetComponent<ParticleSystem>());

        active = false;
    }

    public override void UpdateEffect(Entity target)
    {
        //do nothing
    }

    public override void OnRemoved(Entity target)
    {
    }
}
