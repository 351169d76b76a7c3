using UnityEngine;

public class EnemyState : AIState
{
    public void LookAtAggroTarget()
    {
        character.intentionalCharacterStateController.SetFocusTarget(enemy.aggroTarget.character);
    }
}
