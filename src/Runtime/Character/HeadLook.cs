/*
 * Blends an enemy's head-aim constraint on when the player is within the aggro radius plus 5 units
 * and off beyond that, or holds it at full weight when forced.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class HeadLook : MonoBehaviour
{
    public bool forcePlayerLook;
    public Enemy enemy;
    public MultiAimConstraint headLook;

    public void LateUpdate()
    {
        UpdateLook();
    }

    public void UpdateLook()
    {
        if (forcePlayerLook)
        {
            headLook.weight = 1f;
            return;
        }
        
        float distance = Vector3.Distance(enemy.transform.position, Player.instance.transform.position);

        if(distance > enemy.stats.aggroRadius + 5)
        {
            // At 2 per second, a full blend between 0 and 1 takes half a second.
            headLook.weight = Mathf.MoveTowards(headLook.weight, 0f, Time.deltaTime * 2f);
        } else
        {
            headLook.weight = Mathf.MoveTowards(headLook.weight, 1f, Time.deltaTime * 2f);
        }
    }
}
