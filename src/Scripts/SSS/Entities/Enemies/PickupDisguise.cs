using UnityEngine;

// A prop an enemy can dig under and carry as a disguise
public class PickupDisguise : MonoBehaviour
{
}
