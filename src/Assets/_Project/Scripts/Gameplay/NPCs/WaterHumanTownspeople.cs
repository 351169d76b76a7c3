// A townsperson of the water town; knocked down, it can be speared
public class WaterHumanTownspeople : Character
{
    public bool hasFallenOver;

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
        hasFallenOver = true;
    }
}
