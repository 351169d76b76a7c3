/*
 * Shows or hides its own GameObject from progress: UpdateState asks checkStatus about the ShowIf
 * and HideIf lists, then either shows the object and calls OnUnlocked, or calls OnNotUnlocked and
 * hides it. Unity runs Awake before OnEnable. Awake first sets choiceValues[0] to True and runs
 * UpdateState when the bool or int progress is unlocked for the current id. OnEnable then copies
 * choiceValues into ShowIf and sets choiceValues[0] to False, so ShowIf keeps the True. Without
 * choice values to copy, OnEnable just applies showByDefault.
 */
using UnityEngine;
using NaughtyAttributes;

//NPCs with this component will deactivate itself if they don't meet the specifications
public class NPCProgressActivator : ProgressReaderBase
{
    public bool showByDefault;

    [InfoBox("If ANY values in the HideIf list are true, the NPC will be hidden regardless of the status of the ShowIf bools.", EInfoBoxType.Warning)]
    public ChoiceEnum[] ShowIf;
    public ChoiceEnum[] HideIf;
    public bool onlyCheckOnReload;
    public override bool showDefaultEvents => true;
    public override bool overrideChoiceValues => true;

    public virtual void OnUnlocked()
    {

    }
    
    public virtual void OnNotUnlocked()
    {
        //disable self if this activator is on only after progress
        gameObject.SetActive(false);
    }
    
    public override void OnEnable()
    {
        if (updateChoiceValues && choiceValues.Length>0)
        {
            // Clone gives ShowIf its own array, so the False written next changes only
            // choiceValues.
            ShowIf = (ChoiceEnum[])choiceValues.Clone();
            choiceValues[0] = ChoiceEnum.False;
        }
        else
        {
            gameObject.SetActive(showByDefault);
        }
    }
    public override void OnDisable()
    {
        
    }

    public void Awake()
    {
        if (updateChoiceValues && choiceValues.Length > 0)
        {
            choiceValues[0] = ChoiceEnum.True;
        }
        string id = ProgressReader.instance.GetId();
        if (boolProgress && boolProgress.IsUnlocked(id))
        {
            UpdateState();
        }
        else if (intProgress && intProgress.IsUnlocked(id, intValue))
        {
            UpdateState();
        }


    }

    public virtual void OnDestroy()
    {
        
    }
    
    [ContextMenu("Test")]
    public void Test()
    {
        OnUnlocked();
    }

    public override void UpdateState(ProgressData data)
    {   
        
        if (checkStatus(ShowIf,HideIf, 0))
        {
            Show();
            OnUnlocked();
        }
        else
        {
            OnNotUnlocked();
            Hide();
        }
        // Only the component is turned off; the GameObject keeps the visibility just chosen.
        if (onlyCheckOnReload || (boolProgress && !boolEnable))
        {
            enabled = false;
        }
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
