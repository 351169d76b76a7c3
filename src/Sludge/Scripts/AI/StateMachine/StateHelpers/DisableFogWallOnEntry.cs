using UnityEngine;

public class DisableFogWallOnEntry : AIStateHelper
{
    public Enemy _enemy;

    public Enemy enemy
    {
        get => _enemy = _enemy != null && _enemy.markedAsDontReuse == false ? _enemy : GetComponent<Enemy>();
        set => _enemy = value;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (enemy == null)
            enemy = GetComponent<Enemy>();

        if (enemy != null)
        {
            enemy.health.onDeath += TryPlayBanter;
        }

        if (enemy == null)
        {
            Debug.LogError("Couldn't find enemy on " + gameObject.name, gameObject);
        }
    }

    public void Update()
    {
        if (state.owningMachine.currentState == state)
        {
            enemy.canEnterAggroState = false;
        }else if (state.owningMachine.IsNextState(state.groupName))
        {
            enemy.canEnterAggroState = false;
        }
        else
        {
            enemy.canEnterAggroState = true;
        }
    }

    public void TryPlayBanter()
    {
        if (enemy.aggroTarget == null) // if we haven't met the player, don't continue
            return;
        if (enemy.aggroTarget.health.knockedOut)
            return;

        if (enemy.aggroTarget.character == null)
            return;

        if (enemy.aggroTarget.character.banter == null)
            return;
    }
}
