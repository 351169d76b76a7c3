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
        state.owningMachine.onStateChanged += TestStateEntered;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        state.owningMachine.onStateChanged -= TestStateEntered;
    }

    public void TestStateEntered(AIState newState)
    {
        if (setOnce)
        {
            state.owningMachine.onStateChanged -= TestStateEntered;
        }

        if (newState != state)
            return;
    }
}
