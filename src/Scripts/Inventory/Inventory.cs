using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The items a character holds.
[System.Serializable]
public class Inventory
{
    public List<Object> held = new List<Object>();

    public bool Held<T>(out T item) where T : Object
    {
        item = held.OfType<T>().FirstOrDefault();
        return item != null;
    }
}
