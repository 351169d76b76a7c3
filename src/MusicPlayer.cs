/*
 * Stores the last awakened MusicPlayer in a static field, read through the instance property.
 */
using UnityEngine;
using FMODUnity;

public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer _instance;
    public static MusicPlayer instance
    {
        get
        {
            return _instance;
        }
    }

    public void Awake()
    {
        // static instance
        
        _instance = this;
    }
}
