/*
 * Trigger zone that asks ZoneManager to load its own section plus loadSections when the Player
 * first enters it. OnTriggerEnter fires only until ResetTriggered clears triggered.
 * SetZoneSectionActive and its coroutine make the same request through ZoneManager's manual path;
 * the coroutine first waits for any overworld load to finish.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class LoadingZone : MonoBehaviour
{
    [InfoBox("SectionIndex: What LevelData Section this zone owns and will load", EInfoBoxType.Normal)]
    public int sectionIndex;
    [InfoBox("LoadSections: Extra sections this zone can load. SectionIndex is loaded by default",EInfoBoxType.Normal)]
    public int[] loadSections;
    public bool triggered;
    //Where this zone leads and where its world point stands when the zone's scene isn't loaded
    public Level level;
    public bool sameLevel;
    public bool backDoor;
    public string lastLevelName;
    public string loadInScene;
    public Vector3 worldPointPosition;
    
    [Button]
    public void ZoneEntered()
    {
        print(name + ": Requesting Section Loading...");
        ZoneManager.instance.OnEnteredZone(sectionIndex, loadSections);
    }
    
    [Button]
    public void SetZoneSectionActive()
    {
        print(name + ": Requesting Sections MANUAL Loading...");
        ZoneManager.instance.ManualSetSectionActive(sectionIndex, loadSections);
    }

    public IEnumerator SetZoneSectionActiveRoutine()
    {
        if (GameManager.instance)
        {
            // Without a GameManager there is nothing to wait on, so the sections are set at once.
            yield return new WaitUntil(() => !GameManager.instance.overworldLoading);
        }
        SetZoneSectionActive();
    }

    public void Awake()
    {
        foreach (var col in this.GetComponents<Collider>()) {
            col.isTrigger = true;
            // Excluding every layer but 8 limits trigger contacts to colliders on layer 8.
            col.excludeLayers = ~(1 << 8);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (triggered) return;

        if (other.CompareTag("Player"))
        {
            triggered = true;
            ZoneEntered();
        }
    }

    public void ResetTriggered()
    {
        triggered = false;
    }

    public int[] GetSections()
    {
        // Slot 0 holds sectionIndex and the rest copy loadSections: sectionIndex 3 with
        // loadSections {5, 7} gives {3, 5, 7}, and an empty loadSections gives {3}.
        int[] secs = new int[loadSections.Length+1];
        secs[0] = sectionIndex;
        for (int i = 0; i < loadSections.Length; i++) {
            secs[i+1] = loadSections[i];
        }
        return secs;
    }
}
