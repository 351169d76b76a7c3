/*
 * Passes the stored NPC name to NPCManager: InvokeNPC calls TryInvoke at once and skips an empty
 * name, while YieldThenInvoke waits one fixed update before calling SetInvoke with invokeName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCInvoker : MonoBehaviour
{
    public string NpcName;
    public string invokeName;

    public void InvokeNPC()
    {
        if(string.IsNullOrEmpty(NpcName)) return;
        NPCManager.TryInvoke(NpcName);
    }

    public void YieldThenInvoke()
    {
        StartCoroutine(YieldThenInvokeRoutine(NpcName, invokeName));
    }
    public IEnumerator YieldThenInvokeRoutine(string npc, string invoke)
    {
        yield return new WaitForFixedUpdate();
        NPCManager.SetInvoke(npc, invoke);
    }
}
