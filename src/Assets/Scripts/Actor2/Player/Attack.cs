using System.Collections.Generic;

// One attack the player makes: its kind, its animator chain, the umami it takes, the effects it carries and how long it has run
public class Attack
{
    public enum AttackType { NORMAL, HEAVY, ALT }
    public enum TriggerMode { PRESS, HOLD }

    public AttackType attackType;
    public string attackChain;
    public int tollOnUse;
    public Entity attacker;
    public List<StatusEffect> effects;
    public float runningTime;
    public bool releaseDodgeUI;

    public Attack(AttackType attackType, string attackChain, int tollOnUse, Entity attacker, List<StatusEffect> effects)
    {
        this.attackType = attackType;
        this.attackChain = attackChain;
        this.tollOnUse = tollOnUse;
        this.attacker = attacker;
        this.effects = effects;
    }
}

public static class AttackTypeExtensions
{
    // A heavy attack lunges further
    public static float trueMultiplier(this Attack.AttackType type)
    {
        return type == Attack.AttackType.HEAVY ? 1.5f : 1f;
    }

    // A normal attack can be made with no umami
    public static bool noUmamiRequirement(this Attack.AttackType type)
    {
        return type == Attack.AttackType.NORMAL;
    }
}
