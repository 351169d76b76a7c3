/*
 * When the player enters the zone, it does one of two things. For a threshold or shallows trigger,
 * it moves the save spawn to the matching world point on ShallowsCheckpoints, saves the game and
 * disables itself. Otherwise it marks progressChoice as reached.
 */
using UnityEngine;
using UnityEngine.Events;

public class SaveTriggerZone : TriggerZone
{
	public bool isThresholdTrigger;
	public bool isShallowsTrigger;
	public ProgressReaderBase.ChoiceEnum progressChoice = null;
	public bool checkProgressOnEntry;

	public override void EnterZone()
	{
		base.EnterZone();
		// The zone is skipped only when checkProgressOnEntry is set, a choice is given and the
		// save data has already reached that choice.
		if (checkProgressOnEntry && progressChoice != null && SaveDataMgr.data.ReachedChoice(progressChoice))
		{
			return;
		}
		if (isThresholdTrigger || isShallowsTrigger)
		{
			// If both flags are set, the error is logged but the work still runs, and the
			// threshold point wins because the ternary below tests isThresholdTrigger first.
			if (isThresholdTrigger && isShallowsTrigger) Debug.LogError("A save trigger cannot be both a threshold and shallows trigger", gameObject);

			(isThresholdTrigger ? FindObjectOfType<ShallowsCheckpoints>().thresholdWorldPoint : FindObjectOfType<ShallowsCheckpoints>().shallowsWorldPoint).ChangeSaveSpawn();

			SaveDataMgr.SaveGameData();
			enabled = false;
		}
		else if (progressChoice != null)
		{
			SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(progressChoice), true);
		}
	}
}
