/*
 * A singleton that plays its GameObject's AudioSource; instance returns the awakened one or builds
 * one.
 */
using UnityEngine;

// Plays the test sound on its AudioSource
public class sfxtest : MonoBehaviour
{
    static sfxtest _instance;

    public static sfxtest instance
    {
        get
        {
            // Adding sfxtest to the new AudioSource's object runs Awake, which stores it in
            // _instance.
            return _instance != null ? _instance : _instance = new GameObject("sfxtest").AddComponent<AudioSource>().gameObject.AddComponent<sfxtest>();
        }
    }

    public void Awake()
    {
        _instance = this;
    }

    public void testwav()
    {
        GetComponent<AudioSource>().Play();
    }
}
