/*
 * Destroys its own game object when destroy is called.
 */
using UnityEngine;

public class octo_hook_script : MonoBehaviour
{
    public void destroy()
    {
        Destroy(gameObject);
    }
}
