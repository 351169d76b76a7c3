/*
 * On enable, turns off the first active Renderer found on this object or its children.
 */
using UnityEngine;

public class HideInBuild : MonoBehaviour
{
    public void OnEnable()
    {
        GetComponentInChildren<Renderer>().enabled = false;
    }
}
