using UnityEngine;

public class BleachedCityElevator : MonoBehaviour
{
    public Transform playerShell;

    public Transform elevatorCamera;

    public void SetPlayerToShell()
    {
        MoonSnailShell.me.transform.position = playerShell.transform.position - playerShell.up * MoonSnailShell.me.boost.controller.radius;
        MoonSnailShell.me.body.forward = playerShell.up;

    }

    public void RemovePlayerFromShell()
    {
        MoonSnailShell.me.transform.position = elevatorCamera.transform.position + Vector3.up * MoonSnailShell.me.boost.controller.radius * 2;
        MoonSnailShell.me.body.forward = elevatorCamera.transform.up;
    }

}
