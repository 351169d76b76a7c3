/*
 * A MonoBehaviour whose class body declares no fields or methods.
 */
using UnityEngine;

public class ShallowsManager : MonoBehaviour
{
}
