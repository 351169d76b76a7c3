/*
 * Activates one set of objects and deactivates another, either at once through Trigger or after
 * dialogue finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableAndDisable : MonoBehaviour
{
    public GameObject[] enable;
    public GameObject[] disable;

    /// <summary>
    /// Enabling runs before disabling, so an object listed in both arrays ends up inactive; null
    /// entries are skipped.
    /// </summary>
    public void Trigger(){
        foreach(GameObject g in enable){
            if(g != null)
                g.SetActive(true);
        }
        foreach(GameObject g in disable){
            if(g != null)
                g.SetActive(false);
        }
    }

    public void TriggerOnDialogueEnd(){
        StartCoroutine(YieldForDialogueRoutine());
    }

    public IEnumerator YieldForDialogueRoutine()
    {
        // Dialogue.isActive is checked each frame, and Trigger runs once it reads false.
        yield return new WaitUntil(() => Dialogue.isActive == false);
        Trigger();
    }
}
