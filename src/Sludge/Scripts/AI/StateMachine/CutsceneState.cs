/*
 * Enemy state that waits a random delay within waitTimeRange, fires the anim trigger, optionally
 * points the player's focus at an enemy, then waits again. WaitForSecondsRealtime runs on unscaled
 * time, so the waits ignore time scale. On break, focusOnExit decides whether the player's current
 * focus target is re-applied before the base break logic runs.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using FMODUnity;

public class CutsceneState : EnemyState
{
    public Enemy _originalFocusTarget;
    public Vector2 waitTimeRange;
    public string anim;
    public Transform cutsceneCamera;
    public bool focusOnEnemy = false;
    [Tooltip("What should we set the player focus target to when state exits?")]
    public FocusOnExitMode focusOnExit;
    public enum FocusOnExitMode
    {
        BreakFocus,
        KeepCurrentFocus
    }

    public override IEnumerator UpdateStateRoutine()
    {
        yield return new WaitForSecondsRealtime(Random.Range(waitTimeRange.x, waitTimeRange.y));

        enemy.animationEvents.Trigger(anim);
        if(focusOnEnemy)
            Player.instance.SetFocusTarget(PickFocusTarget());
        // The second wait is exactly the range maximum; e.g. a range of (1,3) waits 1 to 3 s, then
        // 3 s.
        yield return new WaitForSecondsRealtime(waitTimeRange.y);

    }

    public override void OnBreak()
    {
        if (focusOnExit == FocusOnExitMode.BreakFocus)
        {
            base.OnBreak();
            return;
        }
        Player.instance.SetFocusTarget(Player.instance.focusTarget);
        base.OnBreak();
        
    }

    public Enemy PickFocusTarget()
    {
        // A MultiEnemy is replaced by its first member and stored back into the field.
        if(_originalFocusTarget is MultiEnemy lifeform)
            _originalFocusTarget = lifeform.enemies[0];
        return _originalFocusTarget;
    }
}
