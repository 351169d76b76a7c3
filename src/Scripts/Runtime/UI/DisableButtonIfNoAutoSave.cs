/*
 * Enables the assigned selectable only while ES3 has a current autosave filename key, checked on
 * each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableButtonIfNoAutoSave : MonoBehaviour
{
    public Selectable selectable;

    public void OnEnable()
    {
        if (ES3.KeyExists("currentAutoSaveFilename") == false)
            selectable.interactable = false;
        else
            selectable.interactable = true;
    }
}
