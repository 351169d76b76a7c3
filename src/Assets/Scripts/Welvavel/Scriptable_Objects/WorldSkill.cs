/*
 * A Skill keyed by a SkillWorldUnlocks value, which ChangeName also uses as its name.
 */
using System;

[Serializable]
public class WorldSkill : Skill
{
    public SkillWorldUnlocks id;

    public WorldSkill(SkillWorldUnlocks e)
    {
        id = e;
    }

    public void ChangeName()
    {
        name = id.ToString();
    }
}
