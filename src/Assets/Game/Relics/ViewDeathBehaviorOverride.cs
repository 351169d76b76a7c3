/*
 * An empty component: adding it only marks an object, with no behavior.
 */
using UnityEngine;

public class ViewDeathBehaviorOverride : MonoBehaviour
{
}
