using UnityEngine;
using UnityEngine.Events;

public class SaveTriggerZone : TriggerZone
{
	public bool isThresholdTrigger;
	public bool isShallowsTrigger;
	public ProgressReaderBase.ChoiceEnum progressChoice = ProgressReaderBase.ChoiceEnum.NULL;
	public bool checkProgressOnEntry;

	public override void EnterZone()
	{
		base.EnterZone();
		if (checkProgressOnEntry && progressChoice != ProgressReaderBase.ChoiceEnum.NULL && SaveLoadManager.instance.progressDataBoolDict.ContainsKey(progressChoice) && (SaveLoadManager.instance.progressDataBoolDict[progressChoice] == null || !SaveLoadManager.instance.progressDataBoolDict[progressChoice].hasEntities))
		{
			return;
		}
		if (isThresholdTrigger || isShallowsTrigger)
		{
			if (isThresholdTrigger && isShallowsTrigger) Debug.LogError("A save trigger cannot be both a threshold and shallows trigger", gameObject);

			(isThresholdTrigger ? ShallowsCheckpoints.instance.thresholdWorldPoint : ShallowsCheckpoints.instance.shallowsWorldPoint).ChangeSaveSpawn();

			GameManager.instance.Save(forceSaveToCurrentSlot: true);
			enabled = false;
		}
		else if (progressChoice != ProgressReaderBase.ChoiceEnum.NULL)
		{
			SaveLoadManager.instance.TryProgress(progressChoice, 1);
		}
	}
}
