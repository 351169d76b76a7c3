/*
 * Hands out one camera manager, making it on first request, and snaps Cinemachine cameras.
 */
using Cinemachine;
using UnityEngine;

public class PlayerCamManager : MonoBehaviour
{
    public static PlayerCamManager _instance;
    public LevelManager levelManager;

    public static PlayerCamManager Instance(LevelManager manager = null)
    {
        if (_instance == null) _instance = new GameObject("PlayerCamManager").AddComponent<PlayerCamManager>();
        // A null manager keeps the stored LevelManager.
        if (manager != null) _instance.levelManager = manager;
        return _instance;
    }

    //Cut the cameras to their targets instead of blending there
    public void CameraSnap()
    {
        // FindObjectsOfType finds only active objects, so disabled cameras keep their state.
        foreach (var vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
            vcam.PreviousStateIsValid = false;
    }
}
