/*
 * Moves the player into and out of an elevator shell. Entering sets the player back against the
 * shell's up axis by half the collider width, facing along it. Leaving places the player one full
 * width above the camera point.
 */
using UnityEngine;

public class BleachedCityElevator : MonoBehaviour
{
    public Transform playerShell;

    public Transform elevatorCamera;

    public void SetPlayerToShell()
    {
        Player.instance.transform.position = playerShell.transform.position - playerShell.up * Player.instance.collider.bounds.extents.x;
        Player.instance.transform.forward = playerShell.up;

    }

    public void RemovePlayerFromShell()
    {
        Player.instance.transform.position = elevatorCamera.transform.position + Vector3.up * Player.instance.collider.bounds.extents.x * 2;
        Player.instance.transform.forward = elevatorCamera.transform.up;
    }

}
