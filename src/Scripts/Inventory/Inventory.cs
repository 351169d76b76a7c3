using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The items a character holds.
[System.Serializable]
public class Inventory
{
    public enum StowawayType { hpUp, attackUp, umamiUp, slotCharge, barbedHook }

    public List<Object> held = new List<Object>();
    // The experience the stowaways trained up, by StowawayType
    public int[] stowawayExperience = new int[5];

    public void UpdateStowawayExperience(StowawayType type, int amount)
    {
        stowawayExperience[(int)type] += amount;
    }

    public bool Held<T>(out T item) where T : Object
    {
        item = held.OfType<T>().FirstOrDefault();
        return item != null;
    }
}
