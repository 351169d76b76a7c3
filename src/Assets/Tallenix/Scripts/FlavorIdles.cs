/*
 * Holds an array of idle names as strings and defines no behavior.
 */
using UnityEngine;

public class FlavorIdles : MonoBehaviour {
    public string[] flavorIdles;
}
