/*
 * Tracks one skill's progress in a serializable record. Complete adds one to count but never past
 * max and marks the skill unlocked. Reset clears both, and complete is true once count reaches
 * max.
 */
using UnityEngine;

[System.Serializable]
public class Skill
{
    public string name;
    public bool unlocked;
    // Levels bought, out of max
    public int count;
    public int max = 1;

    public bool complete { get { return count >= max; } }

    public int GetCount()
    {
        return count;
    }

    public int GetMax()
    {
        return max;
    }

    public void Complete()
    {
        if (count < max) count++;
        unlocked = true;
    }

    public void Reset()
    {
        count = 0;
        unlocked = false;
    }
}
