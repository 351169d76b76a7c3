using UnityEngine;

public class HideNPCIfDialogueSeen : ProgressReaderBase
{
    public NPC NPC;
    
    public void Awake()
    {        
        UpdateState(SaveDataMgr.data);
    }

    public virtual void OnDestroy()
    {
        if (InputManager.main != null)
            InputManager.main.OnControlSchemeChange.RemoveListener(UpdateState);
    }

    public override void UpdateState(ProgressData data)
    {
        if(NPC != null)
        {
            if (NPC.currentDialogue >= NPC.dialogue.Length && NPC.luckOfTheDraw.Length == 0)
                NPC.gameObject.SetActive(false); 
            else
                NPC.gameObject.SetActive(true);
        }
    }
}
