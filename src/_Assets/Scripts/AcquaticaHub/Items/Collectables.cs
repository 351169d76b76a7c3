using System.Collections.Generic;
using UnityEngine;

// Every collectable that has woken in the scene
public static class Collectables
{
    public static List<GameObject> collectables = new List<GameObject>();
}
