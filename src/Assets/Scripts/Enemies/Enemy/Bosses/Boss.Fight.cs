/*
 * Runs a boss's fight and death steps. It checks whether any active boss's fog wall is extruding
 * and reports aggro changes. On death it starts three coroutines and shows the kill visuals and
 * defeat text. It also plays banter and saves the boss's choices.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class Boss
{
    public event Action<Enemy> onAggroTriggered;
    public Character.CHARACTERSTATE state;
    public bool wasAggro;

    public static bool IsFogWallActive()
    {
        foreach (Boss b in currentActiveBosses)
        {
            if (b.fogWall != null && b.fogWall.GetComponent<FogWall>().extruding)
                return true;
        }
        return false;
    }

    public void TestAggroChanged()
    {
        // wasAggro holds the last value seen, so the event fires once for each change in either
        // direction, such as false to true and later true to false.
        if (this.enemy.aggro == this.wasAggro)
            return;
        this.wasAggro = this.enemy.aggro;
        this.onAggroTriggered?.Invoke(this.enemy);
    }

    public void TestEnemyDied(Enemy e)
    {
        this.state = Character.CHARACTERSTATE.Dead;
        this.StartCoroutine(this.DieVisualsRoutine());
        this.StartCoroutine(this.DieVisuallyRoutine());
        this.StartCoroutine(this.DieRoutine());
    }

    public void StartVisuals()
    {
        foreach (GameObject g in this.enableOnKill)
            g.SetActive(true);
        if (this.overrideDeathBehavior && this.deathCutscene != null)
        {
            if (this.vanishBeforeDeathCutscene)
                this.enemy.gameObject.SetActive(false);
            this.deathCutscene.StartPlayRoutine();
        }
    }

    public void HandleShowDefeatText()
    {
        if (this.showDefeatText && GUIManager.instance != null)
            GUIManager.instance.HUD.itemNotification.Play(this.bossName);
    }

    public void PlayFightVO(string index)
    {
        BossBanter banter = this.enemy.GetComponent<BossBanter>();
        // The index arrives as text, so a non-number such as "a" plays nothing.
        if (banter != null && int.TryParse(index, out int i))
            banter.TryPlayBanter(i);
    }

    public IEnumerator SaveProgress()
    {
        yield return null;
        // A default choice counts as unset and is skipped.
        if (this.seenChoice != default)
            ProgressManager.Instance.SetChoice(this.seenChoice, 1);
        if (this.choice != default)
            ProgressManager.Instance.SetChoice(this.choice, 1);
    }
}
