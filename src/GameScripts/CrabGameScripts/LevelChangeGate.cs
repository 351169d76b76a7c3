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
            LevelLoadingScreen.instance.LoadLevel(dest, worldIndex);
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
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
