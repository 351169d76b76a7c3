/*
 * A crab boss whose death is absorbed by a list of knot entities. While knots remain, each Die
 * call destroys one knot and subtracts healthLossPerKnot instead of killing the boss. Every update
 * checks the knots and the player's position. Once the list is empty and the "Shoot_Gun01_V2"
 * state is playing, UpdateKnots calls Die, which then falls through to the base death. While
 * aggroed, the boss also shows a climbable back when the player's climb detector is within 1 unit
 * of it, and slides a tentacle follow point along a line toward the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Consortium : Crab
{
    public Transform gunLookTransform;
    public Transform tentacleLookTransform;
    public Transform tentacleFollowTransform;

    public ProjectileEntity flareBullet;
    public Transform flareBulletSpawnPoint;
    public float flareBulletSpeed = 40f;
    public float maxAimCorrection = 40f;

    public ParticleSystem knotDestroyedParticle;
    /// <summary>
    /// Awake starts this empty; Die consumes it from the front.
    /// </summary>
    public List<Entity> knots;
    public float healthLossPerKnot;
    public bool isInPhaseTwo { get { return health <= 0f && knots.Any(); } } // Its own health is gone: the knots hold it up

    public float tentacleLookPositionY;

    public bool playerAtop;
    public GameObject climbableBack;

    public override bool currentlySpearable => true;
    public override bool canBeFocused => true;

    public override void Awake()
    {
        base.Awake();
        knots = new List<Entity>();
        climbableBack.SetActive(false);
    }
    
    public override void UpdateEntity()
    {
        base.UpdateEntity();
        UpdateKnots();
        PlayerAtop();
    }

    public bool PlayerAtop()
    {
        playerAtop = aggro && Player.instance != null && Vector3.Distance(Player.instance.climbDetector.transform.position, transform.position) < 1f;
        climbableBack.SetActive(playerAtop);
        
        // During the tentacle walk, the tentacle look point is lifted to the climbing player's
        // height.
        if (playerAtop && animator.GetCurrentAnimatorStateInfo(0).IsName("Walk01_Tentacles"))
        {
            tentacleLookTransform.position = new Vector3(tentacleLookTransform.position.x, Player.instance.climbDetector.transform.position.y, tentacleLookTransform.position.z);
        }

        return playerAtop;
    }

    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
    }
    
    /// <summary>
    /// A player standing on the back is not bounced off.
    /// </summary>
    public override bool bouncePlayer => base.bouncePlayer && !playerAtop;

    public void UpdateKnots()
    {
        if (!knots.Any() && animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot_Gun01_V2"))
        {
            Die();
        }
    }

    public override void Die(HitEvent killEvent)
    {
        if (knots.Any())
        {
            // Knots go in list order; three knots take three Die calls before the base death runs.
            Entity e = knots[0];
            knots.Remove(e);

            // Health can drop below zero here; isInPhaseTwo stays true while health is at or below
            // zero and knots remain.
            health -= healthLossPerKnot;
            
            e.TakeDamage(new HitEvent(e, e.transform.position, Vector3.zero, healthLossPerKnot)
            {
                knockbackScale = 400f,
                poiseDamage = 1f,
                pauseTime = UnityEngine.Random.Range(1f, 3f),
            });
            
            // Only ConsortiumKnot entries are killed directly; any other knot entity just takes
            // the hit above.
            if(e is ConsortiumKnot spire) spire.Die();
            knotDestroyedParticle.transform.position = e.transform.position;
            knotDestroyedParticle.Play(false);
        }
        else
        {
            base.Die(killEvent);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Knots are killed only while the application is playing, and the entity check skips knots
        // that Unity has already destroyed.
        if (Application.isPlaying)
        {
            foreach (Entity entity in knots)
            {
                if (entity && entity is ConsortiumKnot spire) spire.Die();
            }
        }
    }

    public override void UpdateFacing()
    {
        base.UpdateFacing();
        
        // Pins the look transform to a fixed height before projecting onto its line.
        tentacleLookTransform.position = new Vector3(tentacleLookTransform.position.x, tentacleLookPositionY, tentacleLookTransform.position.z);
        
        // Local transform of tentacle look is just a black line in the world right now
        // This code calculates the position on that line that is closest the the player's position
        Vector3 dir = tentacleLookTransform.localToWorldMatrix.GetColumn(2); // world .forward
        Vector3 p = tentacleLookTransform.position;
        
        // Projection of the player onto the forward column as a fraction of it, clamped to 0–1.
        // With a forward of length 2 and the player 3 units along it, this gives 6/4 = 1.5,
        // clamped to 1, so the follow point sits 2 units ahead.
        float dot = Mathf.Clamp01(Vector3.Dot(Player.instance.transform.position - p, dir) / dir.sqrMagnitude);

        tentacleFollowTransform.position = p + dir * dot;
    }
}
