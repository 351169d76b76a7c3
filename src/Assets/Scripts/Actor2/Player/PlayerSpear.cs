/*
 * Holds a spear's state, parts and loaded target. In Start it moves itself one level up the
 * hierarchy, so it is no longer a child of the parent it started under.
 */
using UnityEngine;

public class PlayerSpear : MonoBehaviour {
    public enum SpearState { Held, Thrown, Latched, Retracting }
    public SpearState state;
    public Transform endLoop;
    public GameObject trail;
    public Collider coll;
    public Rotate rotator;
    public MeshFilter forkMF;
    public MeshRenderer forkMR;

    public Player player;
    public Transform skatePoint;
    public octo_hook_script loadedHook;
    public object currentLoadedTarget;
    /// <summary>
    /// True whenever any target object is stored, whatever its type.
    /// </summary>
    public bool loaded { get { return currentLoadedTarget != null; } }

    /// <summary>
    /// True only while the state is Thrown or Latched; Held and Retracting count as not launched.
    /// </summary>
    public bool IsLaunched()
    {
        return state == SpearState.Thrown || state == SpearState.Latched;
    }


    // Start is called before the first frame update
    public void Start() {
        transform.parent = transform.parent.parent;
    }

    public void OnDestroy() {
        if (transform != null && transform.parent != null) transform.parent.parent = transform;
    }
}
