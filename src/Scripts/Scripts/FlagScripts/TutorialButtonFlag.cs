using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialButtonFlag : ButtonFlag, ISelectHandler, IPointerEnterHandler
{
    public int index;
    public TutorialPanel panel;
    public LocalizedText localizedText;
    
    public void Init(int index, TutorialPanel panel, string locIndex)
    {
        this.index = index;
        this.panel = panel;
        this.localizedText = GetComponent<LocalizedText>();
        this.localizedText.localizationKey = locIndex;
    }

    public void SetTutorialSelect()
    {
        if(!this.control) return;
        this.panel.SetTutorial(this.index);
    }

    public void SetTutorialEnter()
    {
        if(!this.control) return;
        if (!EventSystem.current.alreadySelecting)
            this.panel.SetTutorial(this.index);
    }
}
