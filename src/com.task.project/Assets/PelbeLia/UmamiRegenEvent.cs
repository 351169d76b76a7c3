/// <summary>
/// The umami regen that onUmamiRegen hands to each listener, modifiers first.
/// </summary>
public class UmamiRegenEvent
{
    public float initialValue;
    public float multiplier;
}
