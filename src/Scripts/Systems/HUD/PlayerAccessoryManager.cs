using System;
using System.Collections.Generic;
using UnityEngine;

// The accessories the player has on (the umami bottle, the fishing line), which the HUD shows the counters of.
public class PlayerAccessoryManager : MonoBehaviour
{
    public static PlayerAccessoryManager instance;
    public List<PlayerAccessory> equippedAccessories = new List<PlayerAccessory>();

    public static PlayerAccessoryManager Get()
    {
        return instance ? instance : (instance = FindObjectOfType<PlayerAccessoryManager>() ?? new GameObject("PlayerAccessoryManager").AddComponent<PlayerAccessoryManager>());
    }
}

[Serializable]
public class PlayerAccessory
{
    [Serializable]
    public class Unlock { public UnlockableData.Unlockable unlockType; }

    public Unlock unlockable;
}
