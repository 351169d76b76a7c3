/*
 * On zone entry, enables every object in activate and then disables every object in deActivate, so
 * an object listed in both ends up disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivatorTriggerZone : TriggerZone
{
    public List<GameObject> activate;
    public List<GameObject> deActivate;
    public override void EnterZone()
    {
        foreach (GameObject gameObj in activate)
        {
            gameObj.SetActive(true);
        }

        foreach (GameObject gameObj in deActivate)
        {
            gameObj.SetActive(false);
        }
    }
}
