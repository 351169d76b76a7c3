using UnityEngine;

// This script is used to give any comments for a given state object
public class StateMachineNotes : StateMachineBehaviour
{
    /// <summary>
    /// TextArea gives a box of 15 to 20 lines in the inspector.
    /// </summary>
    [TextArea(15, 20)] public string Description;
}
