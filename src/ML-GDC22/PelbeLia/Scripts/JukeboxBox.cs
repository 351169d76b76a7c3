/*
 * A static instance tracks the enabled box; disabling clears it only if it is still this one.
 */
using UnityEngine;

public class JukeboxBox : MonoBehaviour
{
    public static JukeboxBox instance;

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
