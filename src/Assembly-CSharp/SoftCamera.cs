/*
 * Holds a Cinemachine virtual camera, a mixing camera, an active flag, and a distance with minimum
 * and maximum bounds for inspector setup.
 */
using Cinemachine;
using UnityEngine;

public class SoftCamera : MonoBehaviour
{
    public CinemachineVirtualCamera vCam;
    public CinemachineMixingCamera mixer;
    public bool isActive;
    public float dist;

    public float minDistance;
    public float maxDistance;

    public void Start()
    {
    }


    public void FixedUpdate()
    {
    }

    public void OnTriggerEnter(Collider other)
    {

    }

    public void OnTriggerExit(Collider other)
    {

    }

}
