/*
 * Records where an actor should stand, as this object's local position. OnEnable caches the parent
 * Character and stores the spot, LateUpdate keeps it in sync only while the game is not playing,
 * and a gizmo marks the actor or the spot while selected.
 */
using UnityEngine;

[ExecuteAlways]
public class CutsceneActorSpot : MonoBehaviour
{
    public Transform actor;
    public GameObject actorObject;
    public Vector3 actorSpot;
    
    public bool activeInCutscene;

    public Character character;

    public bool wasActive;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        character = GetComponentInParent<Character>();

        activeInCutscene = false;
        actorSpot = transform.localPosition;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // In play mode actorSpot keeps its OnEnable value unless UpdateActorSpot is called.
        if (Application.isPlaying == false)
        {
            UpdateActorSpot();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateActorSpot()
    {
        actorSpot = transform.localPosition;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {
        var c = Gizmos.color;

        // Cyan while activeInCutscene, otherwise faint white; the previous gizmo colour is
        // restored afterwards.
        Gizmos.color = activeInCutscene ? Color.cyan : new Color(1, 1, 1, 0.15f);

        Gizmos.DrawCube(actor != null ? actor.position : transform.position, new Vector3(0.35f, 0.9f, 0.35f));
        
        Gizmos.color = c;

    }

}
