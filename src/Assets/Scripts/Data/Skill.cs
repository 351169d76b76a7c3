using UnityEngine;

[System.Serializable]
public class Skill
{
    public string name;
    public bool unlocked;
}
