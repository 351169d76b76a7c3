/*
 * Sends the player on when they enter the trigger. It either toggles the toilet through
 * GameManager or swaps to dest in worldIndex behind the loading screen.
 */
using FMODUnity;
using UnityEngine;

public class LevelChangeGate : MonoBehaviour
{
    public Level dest;
    public int worldIndex;
    public bool isToilet;

    public bool gateTriggered;
    

    public void GoToNewLevel()
    {
        if (isToilet) {
            GameManager.instance.ToggleToilet();
        }
        else {
            LoadingScreen.instance.Load(false, null, new[] { LevelDirector.SwapLevelRoutine(dest, worldIndex) }, 0);
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        // gateTriggered makes the gate fire once, until ResetTriggered clears it.
        if (gateTriggered || !other.CompareTag("Player"))
            return;

        RuntimeManager.PlayOneShot("event:/ui/2021_menu_select");

        gateTriggered = true;
        GoToNewLevel();
    }
    
    public void ResetTriggered()
    {
        gateTriggered = false;
    }
}
