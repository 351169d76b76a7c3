using UnityEngine;

public class CooldownRequirement : AIStateValidityCheck
{
    public float cooldown;
    public float currentCooldown;

    // Restart the cooldown each time the state is entered
    public void Start()
    {
        // Subscribes in Start, which runs after OnEnable has bound state.
        state.OnStateEntered += () => currentCooldown = cooldown;
    }

    // count down the cooldown
    public void Update()
    {
        // Keeps falling below zero; the requirement passes at 0 or less.
        currentCooldown -= Time.deltaTime;
    }

    public override bool MeetsRequirement()
    {
        return currentCooldown <= 0;
    }
}
