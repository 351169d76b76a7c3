/*
 * A component holding two public drop values, a volume and a pitch.
 */
using UnityEngine;

public class UmamiGeode : MonoBehaviour
{
    public float dropVolume;
    public float dropPitch;
}
