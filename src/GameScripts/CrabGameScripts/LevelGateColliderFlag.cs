/*
 * Turns every collider on this object into a trigger. When the Player enters or leaves, it sets
 * ZoneManager's current section and raises GateActivated.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class LevelGateColliderFlag : MonoBehaviour
{
    public UnityEvent GateActivated;
    
    public void Awake()
    {
        foreach (var col in this.GetComponents<Collider>()) {
            col.isTrigger = true;
            // Every layer bit except 8 is set in excludeLayers, so only colliders on layer 8
            // produce trigger contacts.
            col.excludeLayers = ~(1 << 8);
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        // Enter and exit both call SceneTransfer, so one pass through the gate fires it twice.
        SceneTransfer(other);
    }
    
    public void OnTriggerExit(Collider other)
    {
        SceneTransfer(other);
    }
    
    public void SceneTransfer(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            // Falls back to section 0 when either GameManager or the Level instance is absent.
            if(GameManager.instance && Level.instance != null) {
                ZoneManager.instance.SetCurrentSection(Level.instance.zoneData);
            } else {
                ZoneManager.instance.SetCurrentSection(0);
            }
            GateActivated?.Invoke();
        }
    }

}
