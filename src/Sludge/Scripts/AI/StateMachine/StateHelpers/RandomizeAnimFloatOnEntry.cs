/*
 * On state entry, writes a random value to the named animator float, drawn from the int or float
 * range according to mode.
 */
using NaughtyAttributes;
using UnityEngine;

public class RandomizeAnimFloatOnEntry : AIStateHelper
{
    public Mode mode;
    public string paramName;
    [ShowIf("floatMode")] public float minFloat;
    [ShowIf("floatMode")] public float maxFloat;
    [ShowIf("intMode")] public int minInt;
    [ShowIf("intMode")] public int maxInt;

    public bool intMode => mode == Mode.Int;
    public bool floatMode => mode == Mode.Float;

    public override void OnStateEntered()
    {
        // In int mode, Random.Range excludes the maximum; e.g. 0 to 3 yields 0, 1 or 2, passed on
        // as a float.
        state.enemy.animator.SetFloat(paramName, intMode ? Random.Range(minInt, maxInt) : Random.Range(minFloat, maxFloat));
    }

    public enum Mode
    {
        Int,
        Float
    }
}
