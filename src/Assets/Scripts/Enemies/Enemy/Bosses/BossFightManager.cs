/*
 * Tracks the running boss fight and up to two queued ones. Starting a fight stores it and runs its
 * setup. DefeatBoss clears the fight, runs its victory action, starts the first queued fight and
 * moves the second queue slot up.
 */
using System;
using UnityEngine;

public class BossFight
{
    public string name;
    public Action setup;
    public Action onVictory;
}

public class BossFightManager : MonoBehaviour
{
    public static BossFightManager instance;

    public float bossRadiusMultipler = 1f;
    public bool introCutsceneGoing;
    public BossFight currentBossFight;
    public BossFight queuedBossFight;
    public BossFight queuedBossFight2;

    public bool isBossFight { get { return currentBossFight != null || Boss.currentActiveBosses.Count > 0; } }

    public void Awake()
    {
        instance = this;
    }

    public void StartBossFight(BossFight fight)
    {
        currentBossFight = fight;
        fight.setup?.Invoke();
    }

    //A fight run along a spline: its setup starts the visuals, activates the run and calls the listeners
    public void StartBossFight(AISplineController spline, UnityEngine.Events.UnityEvent calls, Action activate, Action onVictory, Action visuals)
    {
        // A null spline leaves the shared AISplineController.spline unchanged.
        if (spline) AISplineController.spline = spline;
        BossFight fight = new BossFight();
        fight.setup = () =>
        {
            visuals?.Invoke();
            activate?.Invoke();
            calls?.Invoke();
        };
        fight.onVictory = onVictory;
        StartBossFight(fight);
    }

    public void DefeatBoss()
    {
        BossFight won = currentBossFight;
        // The fight is cleared before onVictory runs, so a new fight that the victory action
        // starts is not wiped afterwards.
        currentBossFight = null;
        // The first queued fight starts after the victory action, replacing any fight that action
        // started.
        won?.onVictory?.Invoke();
        if (queuedBossFight != null)
        {
            BossFight next = queuedBossFight;
            queuedBossFight = queuedBossFight2;
            queuedBossFight2 = null;
            StartBossFight(next);
        }
    }
}
