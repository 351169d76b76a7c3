/*
 * Registers itself as the static instance in Awake; each Show call only activates its banner
 * object, and nothing here deactivates it again.
 */
using UnityEngine;

// The acquisition banners shown over the gameplay
public class GameplayUI : MonoBehaviour
{
    public static GameplayUI instance;
    public GameObject forkAcquisition, mapPieceAcquisition;

    public void Awake()
    {
        instance = this;
    }

    public void ShowForkAcquisition()
    {
        forkAcquisition.SetActive(true);
    }

    public void ShowMapPieceAcquisition()
    {
        mapPieceAcquisition.SetActive(true);
    }
}
