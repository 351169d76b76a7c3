using Dreamteck.Splines;
using UnityEngine;
using static AISplineController;

public class MinimumEnemyHealth : MonoBehaviour
{
    public int minimumHealth;
    
    public Entity e;

    public void OnEnable()
    {
        e.onDamaged += TestEntityDamage;
    }

    public void OnDisable()
    {
        e.onDamaged -= TestEntityDamage;
    }

    public void TestEntityDamage(HitEvent hitEvent)
    {
        if (e.health <= minimumHealth && hitEvent.damage >= minimumHealth)
        {
            hitEvent.damage = minimumHealth - 1;
        }
    }
}
