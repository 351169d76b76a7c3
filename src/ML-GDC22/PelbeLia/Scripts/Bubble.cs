/*
 * A component that declares no members, so it adds no behaviour.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
}
