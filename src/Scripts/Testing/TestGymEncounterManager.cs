/*
 * Builds one encounter button per encounter data entry as children of this object, then uses the
 * arrow keys to switch which child is active and selected. Child order follows
 * DataLookup.encounters, and Update assumes at least one child exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class TestGymEncounterManager : MonoBehaviour
{
    public Encounter buttonPrefab;

    public void Start()
    {
        // Each button is parented here in turn, so sibling order matches encounter order.
        foreach (string encName in GetProperEncounters())
        {
            GameObject go = Instantiate(buttonPrefab.gameObject);
            go.transform.parent = transform;
            Encounter enc = go.GetComponent<Encounter>();
            // Names come from DataLookup.encounters and are resolved through the mid-boss lookup.
            enc.encounter = DataLookup.LookUpMidBoss(encName);
            go.name = "Encounter " + encName;
        }
    }

    // The encounters the test gym offers, by name
    public System.Collections.Generic.IEnumerable<string> GetProperEncounters()
    {
        foreach (EncounterData data in DataLookup.encounters)
            yield return data.name;
    }

    public void Update()
    {
        // Down arrow to select next encounter in scene
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Only when the last child is finished does Down advance; otherwise it just selects
            // the last child.
            if (transform.GetChild(transform.childCount - 1).GetComponent<Encounter>().finishedEncounter)
            {
                // The first finished child wins: with children A, B, C where A and C are finished,
                // Down hides A, shows B, resets physics and selects B.
                for (int i = 0; i < transform.childCount - 1; i++)
                {
                    if (transform.GetChild(i).GetComponent<Encounter>().finishedEncounter)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                        transform.GetChild(i + 1).gameObject.SetActive(true);
                        Player.instance.SetPhysicsMode(Player.PhysicsMode.NORMAL);
                        EventSystem.current.SetSelectedGameObject(transform.GetChild(i + 1).gameObject);
                        break;
                    }
                }
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(transform.GetChild(transform.childCount - 1).gameObject);
            }
        }

        // Up arrow to select previous encounter in scene
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (transform.GetChild(0).gameObject.activeSelf)
            {
                // Starts at 1 so i - 1 is valid; with A active and B finished, Up hides A and
                // shows B.
                for (int i = 1; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).GetComponent<Encounter>().finishedEncounter)
                    {
                        transform.GetChild(i - 1).gameObject.SetActive(false);
                        transform.GetChild(i).gameObject.SetActive(true);
                        Player.instance.SetPhysicsMode(Player.PhysicsMode.NORMAL);
                        EventSystem.current.SetSelectedGameObject(transform.GetChild(i).gameObject);
                        break;
                    }
                }
            }
            else
            {
                // If the first child is inactive, Up only selects it.
                EventSystem.current.SetSelectedGameObject(transform.GetChild(0).gameObject);
            }
        }
    }
}
