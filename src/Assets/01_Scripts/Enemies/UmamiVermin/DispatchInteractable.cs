/*
 * Dispatch prompt placed on an enemy. It is offered only when the UpgradesManager allows a
 * bloodshell for the current level, it is visible, and the base allows it. Interact records the
 * time, requests the bloodshell and runs DispatchRoutine. That routine slides the enemy forward
 * along its facing with a height curve, calls DealDispatchDamage, waits, then plays endStateName
 * and slides it further. SetEnemy must run before Interact, because the routine reads enemy at
 * once. AnimationEnd clears bloodshellLevel.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class DispatchInteractable : EmoteInteractable
{
    public float timeSpawned;
    public Enemy enemy;

    public string endStateName;
    public AnimationCurve yCurve;
    public AnimationCurve yCurveOut;
    public float preDispatchYield;

    public float enterTime;
    public float exitTime;

    public UpgradesManager upgradesManager { get { return UpgradesManager.instance; } }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Interact()
    {
        print("I:DC:nteract");
        timeSpawned = Time.time;
        upgradesManager.RequestBloodshell();
        StartCoroutine(DispatchRoutine());
    }

    public override void UpdateEntityLate()
    {
        base.UpdateEntityLate();
    }

    public override bool showInteractPrompt
    {
        get
        {
            return interactable;
        }
    }

    public override bool interactable
    {
        get
        {
            // The level name is looked up on every read, so availability is checked afresh each
            // time the prompt is tested.
            string sceneName = upgradesManager.levelManager.GetLevelName();
            return upgradesManager.CanGetBloodshell(sceneName) && isVisible && base.interactable;
        }
    }

    public override INTERACTABLEINPUTTYPE interactType
    {
        get
        {
            return INTERACTABLEINPUTTYPE.Interact;
        }
    }

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

    public void SetEnemy(Character inc)
    {
        // Null passes through the cast, but a Character that is not an Enemy throws
        // InvalidCastException.
        enemy = (Enemy)inc;
    }

    //Hands the bloodshell back, so the next stunned enemy's dispatch can be used
    public void NextEnabledUpgradesInteractable()
    {
        upgradesManager.bloodshellLevel = null;
    }

    public override void AnimationEnd()
    {
        NextEnabledUpgradesInteractable();

        base.AnimationEnd();
    }

    public void DealDispatchDamage()
    {
        // With the tier-2 upgrade, the enemy processes a HitEvent built with 999, no pause time
        // and requireFDirectionCheck cleared.
        if (upgradesManager.dispatchToDeathTier2)
        {
            if (enemy != null)
            {
                HitEvent hitEvent = new HitEvent(enemy, enemy.transform.position, -enemy.transform.forward, 999f);
                hitEvent.pauseTime = 0f;
                hitEvent.requireFDirectionCheck = false;
                enemy.ProcessHitEvent(hitEvent);
            }
        }

        CameraController.Shake(1.5f, enemy.transform.position, 0f);

        if (upgradesManager.dispatchToFull)
        {
            AudioManager.PlayOneShot("ev_p_sfx_tool_bloodshell_dispatch", enemy.transform.position);
        }
        else
        {
            AudioManager.PlayOneShot("ev_p_sfx_tool_bloodshell_dispatch_noUmami", enemy.transform.position);
        }

        // The full upgrade heals by maxUmami, times 1.5 when ReverseThirdHit is held, truncated: 5
        // becomes 7.5, which becomes 7. Without it, heals 1.
        if (upgradesManager.dispatchToFull)
        {
            //Consistency with DamageTarget extra healing
            float mul = TechHolder.Get(TechHolder.TechName.ReverseThirdHit) ? 1.5f : 1f;
            Player.instance.Heal((int)(Player.instance.umamiMeter.maxUmami * mul));
        }
        else
        {
            Player.instance.Heal(1);
        }
    }

    public IEnumerator DispatchRoutine()
    {
        // Both path points are fixed from the enemy's pose at the start: 1.25 units ahead for the
        // pause point and 2 units for the end.
        Vector3 realStartPosition = enemy.transform.position;
        Vector3 realStartRotation = enemy.transform.eulerAngles;
        Vector3 startPosition = enemy.transform.position + enemy.transform.forward * 1.25f;
        Vector3 endPosition = enemy.transform.position + enemy.transform.forward * 2f;

        float timeStart = Time.time;
        // Horizontal velocity is cleared so the rigidbody does not carry the enemy off the
        // scripted path; the vertical part is kept.
        enemy.entityRigidbody.velocity = new Vector3(0, enemy.entityRigidbody.velocity.y, 0);

        enemy.view.anim.Play("Bloodshell_EnterSmall");
        while (Time.time < enterTime + timeStart)
        {
            // t runs from 0 toward 1. With enterTime 0.5, at 0.25 s t is 0.5: halfway along, plus
            // yCurve(0.5) of height. If enterTime is 0, the loop is skipped.
            float t = (Time.time - timeStart) / (enterTime);
            enemy.transform.position = realStartPosition + (startPosition - realStartPosition) * t + new Vector3(0, yCurve.Evaluate(t), 0);
            yield return 0;
        }
        // The loop ends before t reaches 1, so this snaps the enemy exactly onto startPosition and
        // drops the curve's height offset.
        enemy.transform.position = startPosition;

        DealDispatchDamage();
        yield return new WaitForSeconds(preDispatchYield);

        enemy.view.anim.Play(endStateName);
        timeStart = Time.time;
        // Unlike the entry loop, no snap follows this loop. The enemy stays at the last frame's
        // position, just short of endPosition, plus yCurveOut's offset at that point.
        while (Time.time < exitTime + timeStart)
        {
            float t = (Time.time - timeStart) / (exitTime);
            enemy.transform.position = startPosition + (endPosition - startPosition) * t + new Vector3(0, yCurveOut.Evaluate(t), 0);
            yield return 0;
        }
    }
}
