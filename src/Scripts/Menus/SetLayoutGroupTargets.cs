using UnityEngine;

// Names the layout group that lays out this button (none: the one it sits in).
public class SetLayoutGroupTargets : MonoBehaviour {
    public MonoBehaviour layoutGroupScript;
}
