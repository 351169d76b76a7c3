/*
 * Keeps an ally entity in the scene only while this passenger is the player's active one. Update
 * spawns the ally when it is missing and removes it when another passenger is active or no player
 * exists.
 */
using UnityEngine;

public class PassengerAllyBehavior : PassengerBehaviour
{
    public Entity allyPrefab;
    public Entity currentAlly;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    override public void Update()
    {
        Player controller = Player.instance;

        if (controller)
        {
            int target = controller.activePassenger;

            if (Equals(controller.passengers[target], this))
            {

                if (currentAlly == null)
                {
                    SpawnAlly();
                }
            }
            else
            {
                TryDestroyAlly();
            }
        }
        else
        {
            TryDestroyAlly();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SpawnAlly()
    {
        Player controller = Player.instance;
    
        // Starts 11 units behind the player along its forward direction, then snaps to the ground
        // before joining the active plane.
        Vector3 startPosition = controller.transform.position + -11 * controller.forward;

        currentAlly = Instantiate(allyPrefab, startPosition, Quaternion.identity);
        currentAlly.transform.position = SnapToGround(currentAlly.transform.position);
        
        currentAlly.EnterActivePlane();
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TryDestroyAlly()
    {
        // currentAlly is not cleared; once Destroy completes, Unity's == reports it as null, which
        // lets Update spawn a fresh ally later.
        if (currentAlly != null)
        {
            currentAlly.ExitActivePlane();
            Destroy(currentAlly.gameObject);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    override public void OnRemovedFromShell()
    {
        // Removes the ally before the base class handles the removal.
        TryDestroyAlly();

        base.OnRemovedFromShell();
    }
}
