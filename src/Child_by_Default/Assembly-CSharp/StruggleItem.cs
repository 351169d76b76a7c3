using System.Collections.Generic;
using UnityEngine;

// A pickup the crab struggles to lift: the model it then holds, and what the game noted on it
public class StruggleItem : MonoBehaviour
{
    public GameObject heldModel;
    public readonly Dictionary<string, object> customData = new Dictionary<string, object>();
}
