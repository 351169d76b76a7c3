/*
 * Every frame, sets the enemy's preventAggro while the watched state is active or queued as the
 * active state's next state, and clears it otherwise. On enable, it registers a death listener and
 * logs an error if no Enemy is found.
 */
using UnityEngine;

public class DisableFogWallOnEntry : AIStateHelper
{
    public Enemy _enemy;

    public Enemy enemy
    {
        get
        {
            // A cached enemy that is dead is dropped in favour of the Enemy on this object, and
            // the result is stored back into the field.
            return _enemy = _enemy != null && _enemy.dead == false ? _enemy : GetComponent<Enemy>();
        }
        set
        {
            _enemy = value;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (enemy == null)
            enemy = GetComponent<Enemy>();

        if (enemy != null)
        {
            enemy.DeathEvent.AddListener(_ => TryPlayBanter());
        }

        if (enemy == null)
        {
            Debug.LogError("Couldn't find enemy on " + gameObject.name, gameObject);
        }
    }

    public void Update()
    {
        if (state.IsActiveState())
        {
            // This check comes first, so an active state holds the flag regardless of what is
            // queued.
            enemy.preventAggro = true;
        }else if (enemy.activeAIState != null && enemy.activeAIState._next == state)
        {
            enemy.preventAggro = true;
        }
        else
        {
            enemy.preventAggro = false;
        }
    }

    public void TryPlayBanter()
    {
        if (enemy.aggroTarget == null) // if we haven't met the player, don't continue
            return;
        if (enemy.aggroTarget.dead)
            return;

        if (enemy.aggroTarget.character == null)
            return;

        if (BanterMaster.instance == null)
            return;
    }
}
