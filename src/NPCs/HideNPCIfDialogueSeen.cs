/*
 * Hides the NPC when the progress data's speech history contains its current dialogue index, and
 * shows it otherwise. The check runs on Awake and in UpdateState.
 */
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
        if (SaveDataMgr.instance != null)
            SaveDataMgr.OnProgressDataLoaded -= UpdateState;
    }

    public override void UpdateState(ProgressData data)
    {
        if(NPC != null)
        {
            if (data.speachHistoryList.Contains(NPC.currentDialogueIndex))
                NPC.gameObject.SetActive(false); 
            else
                NPC.gameObject.SetActive(true);
        }
    }
}
