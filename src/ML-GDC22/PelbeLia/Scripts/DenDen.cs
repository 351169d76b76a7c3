/*
 * Points to the enabled instance; disabling clears it only if it still points here.
 */
using UnityEngine;

public class DenDen : MonoBehaviour
{
    public static DenDen instance;

    public void OnEnable()
    {
        instance = this;
    }

    public void OnDisable()
    {
        if (instance == this)
            instance = null;
    }
}
