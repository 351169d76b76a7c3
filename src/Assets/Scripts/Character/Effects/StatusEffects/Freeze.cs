using UnityEngine;

public class Freeze : StatusEffect
{
    public float slowdownAmount;
    public float hitPause;

    public override void OnApplied(Entity target)
    {
        if (target is Character c)
        {
            // Reduce the timescale while maintaining scaling
            float num = SinWaveSlowdown(c);

            c.timeScale -= c.timeScale * num;
            c.motor.timeScale -= c.motor.timeScale * num;
            (c as Enemy).Interruptible = false;
            c.anim.SetBool("IsFrozen", true);
            c.Shocked = true;
            ParticlePool.InstantiateParticle("IceParticleSystem", target.transform.position, target.transform.rotation, c.transform);           
        }
    }
    
    public override void OnRemoved(Entity target)
    {
        target.gameObject.ReturnExistingParticle("IceParticleSystem");
        if (target is Character c)
        {
            float num = SinWaveSlowdown(c);

            c.timeScale += c.timeScale * num;
            c.motor.timeScale += c.motor.timeScale * num;
            (c as Enemy).Interruptible = true;
            c.anim.SetBool("IsFrozen", false);
            c.Shocked = false;
            c.ResetShocked();
        }
    }

}
