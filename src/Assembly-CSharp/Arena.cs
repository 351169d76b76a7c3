/*
 * Gives an arena's object a link to its music switch.
 */
using UnityEngine;

public class Arena : MonoBehaviour
{
    public AudioSwitch_Arena arenaSwitch;
}
