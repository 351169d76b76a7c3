/*
 * An otherwise empty component whose only member names two event kinds.
 */
using UnityEngine;

public class AnimationTriggerBroadcaster : MonoBehaviour
{
    public enum EventType { Attack, SpawnShell }
}
