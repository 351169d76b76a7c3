using System;
using System.Collections.Generic;
using UnityEngine;

// What the local player's shell carries: its passengers by inventory type (the umami techniques among them) and the drink left.
public class PlayerShell : MonoBehaviour
{
    [Serializable]
    public class Passenger
    {
        public int inventoryType;
        public Sprite portrait;
        public Color color = Color.white;
    }

    public static PlayerShell local;
    public List<Passenger> passengerInventory = new List<Passenger>();
    public float drink;

    public void Awake()
    {
        local = this;
    }

    public bool HasItemFromInventoryType(int inventoryType)
    {
        return passengerInventory.Exists(x => x.inventoryType == inventoryType);
    }
}
