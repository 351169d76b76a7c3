/*
 * A static instance tracks the enabled zone; disabling clears it only if it is still this zone.
 */
using UnityEngine;

public class SpecialMusicZone : MonoBehaviour
{
    public static SpecialMusicZone instance;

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
