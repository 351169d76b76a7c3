using UnityEngine;

//The ability an entity holds in hand, with the wave it sends out
public class AbilityMeter : MonoBehaviour
{
    public StandEntity pressureWavePrefab;
}
