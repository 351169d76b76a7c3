/*
 * Asset, creatable from the menu, that holds an array of skill tree data entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New SkillTreeCollection", menuName = "Game Data/UI Stuff/SkillTreeCollection")]
public class SkillTreeCollection : ScriptableObject
{
    public SkillTreeData[] skills;
}
