/*
 * Component with empty Start and Update methods, holding no state.
 */
using UnityEngine;

public class InteractReuseable : MonoBehaviour
{
    public void Start()
    {
    }

    public void Update()
    {
        
    }
}
