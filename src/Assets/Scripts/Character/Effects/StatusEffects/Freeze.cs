/*
 * Freeze slows a character by cutting both of its time scales by a sine-eased share, and it undoes
 * exactly that cut when the effect ends. OnApplied stores the amounts taken from timeScale and
 * moveTimeScale, and OnRemoved adds those stored amounts back, so the two calls must pair up on
 * the same target. While frozen, an enemy can't be interrupted, the animator shows the frozen pose
 * and ice particles follow the character.
 */
using UnityEngine;

public class Freeze : StatusEffect
{
    public float slowdownAmount;
    public float hitPause;
    private float removedTimeScale;
    private float removedMoveTimeScale;

    public Freeze(float time, float slowdownAmount) : base("Freeze", time)
    {
        this.slowdownAmount = slowdownAmount;
    }

    // The share of its speed the character loses, eased along a sine (a full slowdown of 1 stops it)
    public float SinWaveSlowdown(Character c)
    {
        return Mathf.Sin(Mathf.Clamp01(slowdownAmount) * Mathf.PI * 0.5f);
    }

    public override void OnApplied(Entity target)
    {
        if (target is Character c)
        {
            // Reduce the timescale while maintaining scaling
            float num = SinWaveSlowdown(c);

            // For example, a slowdownAmount of 0.1 gives sin(0.05π) ≈ 0.156, so a timeScale of 1
            // loses 0.156 and runs at about 0.844.
            removedTimeScale = c.timeScale * num;
            removedMoveTimeScale = c.moveTimeScale * num;
            c.timeScale -= removedTimeScale;
            c.moveTimeScale -= removedMoveTimeScale;
            if (c is Enemy e) e.Interruptible = false;
            c.animator.SetBool("IsFrozen", true);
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

            c.timeScale += removedTimeScale;
            c.moveTimeScale += removedMoveTimeScale;
            if (c is Enemy e) e.Interruptible = true;
            c.animator.SetBool("IsFrozen", false);
            c.Shocked = false;
            c.ResetShocked();
        }
    }

}
