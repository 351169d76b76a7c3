/*
 * Keeps one shared registry of feather dusters and drives them all from a single coroutine. Awake
 * publishes the instance and creates the sets, and OnEnable points the iterator at the main set
 * and starts the loop. OnDestroy clears the static instance and the dusters' ready flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class FeatherDusterManager : MonoBehaviour
{
    public static FeatherDusterManager instance;
    public HashSet<FeatherDuster> featherDusters;
    public HashSet<FeatherDuster> pendingFeatherDusters;
    public static bool listLocked;
    public HashSet<FeatherDuster> currentIterator { get; set; }
    public static bool FeatherDusterListDirty { get; set; }

    public void Awake()
    {
        instance = this;
        featherDusters = new HashSet<FeatherDuster>();
        pendingFeatherDusters = new HashSet<FeatherDuster>();
    }

    public void OnEnable()
    {
        // The iterator holds the main set by reference, so dusters added to it later are visited
        // by the loop.
        currentIterator = featherDusters;
        StartCoroutine(UpdateRoutine());
    }

    public void OnDestroy()
    {
        Debug.LogError("Destroying Feather Duster Manager Instance");
        instance = null;
        FeatherDuster.managerReady = false;
    }

    public IEnumerator UpdateRoutine()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();

            foreach (FeatherDuster featherDuster in currentIterator)
            {
                featherDuster.QueueEnemiesUntilFound();

            }

            // With the wait at the top of the loop, each pass runs on every second physics step.
            yield return new WaitForFixedUpdate();
        }
    }
}
