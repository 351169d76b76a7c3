/*
 * Sets a progress flag to true in save data each time the owning enemy enters this helper's state,
 * listening to the enemy's state-entered event only while enabled.
 */
using FMODUnity;
using UnityEngine;

public class SetProgressBoolOnEntry : AIStateHelper
{
    public ProgressReaderBase.ChoiceEnum progressChoice;
    public bool setOnce;
    public bool refreshDialogueOnSet;

    public override void OnEnable()
    {
        base.OnEnable();
        state.enemy.onAIStateEntered.AddListener(TestStateEntered);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        state.enemy.onAIStateEntered.RemoveListener(TestStateEntered);
    }

    public void TestStateEntered(AIState newState)
    {
        // With setOnce, the listener unsubscribes on the first matching entry, so later entries
        // never set the flag again.
        if (setOnce && newState == state)
        {
            state.enemy.onAIStateEntered.RemoveListener(TestStateEntered);
        }

        if (newState != state)
            return;

        SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(progressChoice), true);
    }
}
