/*
 * While enabled, checks each HitEvent on the entity and lowers its damage so a hit cannot drop the
 * entity from above minimumHealth to below it.
 */
using Dreamteck.Splines;
using UnityEngine;
using static UnityEngine.Mathf;

public class MinimumEnemyHealth : MonoBehaviour
{
    public int minimumHealth;
    
    public Entity e;

    public void OnEnable()
    {
        e.Subscribe<HitEvent>(TestEntityDamage);
    }

    public void OnDisable()
    {
        e.Unsubscribe<HitEvent>(TestEntityDamage);
    }

    public void TestEntityDamage(HitEvent hitEvent)
    {
        // Example with minimumHealth 10: at health 8, a hit of 15 becomes 9. At health 50, a hit
        // of 45 would leave 5, so the clause below reduces it to 40 and leaves exactly 10.
        if (e.health <= minimumHealth && hitEvent.damage >= minimumHealth)
        {
            hitEvent.damage = minimumHealth - 1;
        }
        else if (e.health > minimumHealth && e.health - hitEvent.damage < minimumHealth)
        {
            hitEvent.damage = FloorToInt(e.health - minimumHealth);
        }
    }
}
