/*
 * A button in a tutorial panel's list. Init stores its index and panel and sets the label's
 * localization key; GrabStuffFromData derives these from a TutorialData. When control is set,
 * selecting the button or moving the pointer onto it tells the panel to show that tutorial.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialButtonFlag : ButtonFlag, ISelectHandler, IPointerEnterHandler
{
    public int index;
    public TutorialPanel panel;
    public LocalizedText localizedText;
    public bool optionalTutorialQueued;
    
    public void Init(int index, TutorialPanel panel, string locIndex)
    {
        this.index = index;
        this.panel = panel;
        this.localizedText = GetComponent<LocalizedText>();
        this.localizedText.localizationKey = locIndex;
    }

    public void GrabStuffFromData(TutorialData data)
    {
        // The index is the data's position in TutorialData.database, so data that is not in the
        // database gets -1.
        Init(TutorialData.database.IndexOf(data), GetComponentInParent<TutorialPanel>(), data.buttonTitle);
    }

    // An optional tutorial's button shows once it is queued (done)
    public void SetOptionalize(bool optional)
    {
        gameObject.SetActive(optional || optionalTutorialQueued);
    }

    public void SetTutorialSelect()
    {
        if(!this.control) return;
        this.panel.SetTutorial(this.index);
    }

    public void SetTutorialEnter()
    {
        if(!this.control) return;
        // Pointer entry is ignored while the event system is already selecting; SetTutorialSelect
        // has no such check.
        if (!EventSystem.current.alreadySelecting)
            this.panel.SetTutorial(this.index);
    }
}
