using UnityEngine;

[System.Serializable]
public class Skill
{
    public string name;
    public bool unlocked;
    // levels bought, out of max
    public int count;
    public int max = 1;

    public bool complete => count >= max;

    public int GetCount() => count;

    public int GetMax() => max;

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
