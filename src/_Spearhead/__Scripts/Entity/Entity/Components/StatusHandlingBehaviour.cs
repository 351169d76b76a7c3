// Whether the crab has learned to handle status effects (a skill unlocks it).
public static class StatusHandlingBehaviour
{
    public static bool unlocked;
}
