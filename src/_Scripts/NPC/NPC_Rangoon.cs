/*
 * NPC holding a progress choice value; its IK and run-at-player members have empty bodies.
 */
using System.Collections;
using UnityEngine;


public class NPC_RangoonEnemy : NPC
{
    public ProgressReaderBase.ChoiceEnum choice;

    public void EnableIK()
    {
    }

    public void RunAtPlayer()
    {
    }

    public IEnumerator RunAtPlayerRoutine()
    {
        yield break;
    }
}
