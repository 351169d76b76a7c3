using UnityEngine;

// Plays its event attached to (located at) this object whenever it gets enabled
public class FMODLocator : MonoBehaviour
{
    public string eventPath;

    public void OnEnable()
    {
        if (!string.IsNullOrEmpty(eventPath)) AudioManager.PlayOneShot(eventPath, gameObject);
    }
}
