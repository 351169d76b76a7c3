/*
 * A Skill keyed by a SkillTreeUnlocks value, which ChangeName also uses as its name.
 */
using System;

[Serializable]
public class TreeSkill : Skill
{
    public SkillTreeUnlocks id;

    public TreeSkill(SkillTreeUnlocks e)
    {
        id = e;
    }

    public void ChangeName()
    {
        name = id.ToString();
    }
}
