/*
 * When the player enters, records MakeSalty progress unless twoBeersMode is on, then turns off its
 * own collider and banter trigger. BreakWall swaps which of the first two children of walls is
 * shown.
 */
using UnityEngine;

public class KoolAidTrigger : MonoBehaviour
{
    public Enemy lobster;
    public Transform walls;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "PlayerMain")
        {
            if (PersistentDataManager.twoBeersMode == false)
            {
                ProgressManager.Instance.SetProgress("MakeSalty");
            }
            SetTriggersEnabled(false);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetTriggersEnabled(bool enabled)
    {
        GetComponent<BoxCollider>().enabled = enabled;
        // GetComponentInChildren also searches this object itself; a BanterTrigger must exist here
        // or on a child.
        GetComponentInChildren<BanterTrigger>().enabled = enabled;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void BreakWall()
    {
        // walls needs at least two children: child 0 is hidden and child 1 is shown.
        walls.GetChild(0).gameObject.SetActive(false);
        walls.GetChild(1).gameObject.SetActive(true);
    }
}
