/*
 * At Start, the attached TMP text is replaced by a dev demo label with a sprite, only when
 * JSONAdventureLoader.devFunc is 0.
 */
using UnityEngine;
using TMPro;

public class DevText : MonoBehaviour
{
    public void Start()
    {
        if (JSONAdventureLoader.devFunc == 0)
        {
            GetComponent<TMP_Text>().text = "<sprite=7> Dev DEMO";
        }
    }
}
