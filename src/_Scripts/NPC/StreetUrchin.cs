/*
 * Component tying an NPC to a dialogue index and a technique item; its enable, disable, hit-test
 * and item methods are empty, and both coroutines end on their first step.
 */
using static Settings;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StreetUrchin : MonoBehaviour
{
    public string dialogueIndex;
    public Item technique;
    public NPC npc;
    public bool playingRoutine;

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void TestHurtKril(HitEvent e)
    {
    }

    public IEnumerator HurtKrilRoutine()
    {
        yield break;
    }

    public void AcquireItem()
    {
    }

    public IEnumerator AcquireItemRoutine()
    {
        yield break;
    }
}
