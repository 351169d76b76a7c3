/*
 * While enabled, this state turns Firth's character each frame to face away from the aggro target.
 * Alongside it, a second routine waits through three configured real-time delays in turn. The
 * HitEvent subscription made in OnEnable is removed in OnDisable, so the handler does not stay
 * registered after the component is disabled.
 */
using System.Collections;
using ActionCode.Math;
using UnityEngine;

public class FirthShitTalkState : AIState
{
    public Firth firth;

    public float timeBeforeShitTalk1;
    public float timeBeforeShitTalk2;
    public float timeBeforeShitTalk3;

    public bool talkingShit;

    public float aimSpeed = 1;

    public override void OnEnable()
    {
        base.OnEnable();
        enemy.Subscribe<HitEvent>(TryTeleport);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        enemy.Unsubscribe<HitEvent>(TryTeleport);
    }

    public void TryTeleport(HitEvent hit)
    {
    }

    public override IEnumerator UpdateStateRoutine()
    {
        talkingShit = false;
        StartCoroutine(TalkShitRoutine());
        
        while (enabled)
        {
            // With no target, each pass yields twice, but the loop keeps running until the state
            // is disabled.
            if (enemy.aggroTarget == null)
                yield return null;
            else
            {
                // The direction points from the target to the enemy, so the character turns its
                // back on the target.
                Vector3 lookDir = (enemy.transform.position - enemy.aggroTarget.transform.position).normalized;
                enemy.forceAimAtTarget = false;
            

                // The turn is eased: at aimSpeed 1 and 60 fps, each frame covers about a sixtieth
                // of the remaining angle.
                character.transform.rotation = Quaternion.Slerp(character.transform.rotation, Quaternion.LookRotation(lookDir, Vector3.up), aimSpeed * Time.deltaTime);
            }

            yield return null;
        }
    }

    public IEnumerator TalkShitRoutine()
    {
        yield return new WaitForSecondsRealtime(timeBeforeShitTalk1);
        while (talkingShit)
            yield return null;
        talkingShit = true;
        talkingShit = false;
        yield return new WaitForSecondsRealtime(timeBeforeShitTalk2);
        while (talkingShit)
            yield return null;
        talkingShit = true;
        talkingShit = false;
        yield return new WaitForSecondsRealtime(timeBeforeShitTalk3);
        while (talkingShit)
            yield return null;
        talkingShit = true;
        talkingShit = false;
    }


}
