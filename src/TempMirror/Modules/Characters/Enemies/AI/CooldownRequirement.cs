using UnityEngine;

public class CooldownRequirement : AIStateValidityCheck
{
    public float cooldown;
    public float currentCooldown;

    // count down the cooldown
    public void Update()
    {
        currentCooldown -= Time.deltaTime;
    }

    public override bool MeetsRequirement()
    {
        return currentCooldown <= 0;
    }
}
