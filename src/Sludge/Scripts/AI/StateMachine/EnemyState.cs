using UnityEngine;

public class EnemyState : AIState
{
    public void LookAtAggroTarget()
    {
        character.transform.LookAt(enemy.aggroTarget.transform);
    }
}
