using System.Collections.Generic;
using UnityEngine;

// every collectable that has woken in the scene
public static class Collectables
{
    public static List<GameObject> collectables = new List<GameObject>();
}
