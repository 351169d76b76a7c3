using UnityEngine;

public class StartShatteredRealmSequence : MonoBehaviour
{
    // The sequence of the scene, watched by the canary debug
    public static StartShatteredRealmSequence Canary;
    public Behaviour mainBehaviour;

    public void Awake()
    {
        Canary = this;
    }
}
