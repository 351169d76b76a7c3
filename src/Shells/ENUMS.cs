public static class ENUMS
{
    // The move a shell gives its wearer, which the HUD names and prompts
    public enum SHELLMOVES { NONE, AIR_SHELL_COLLISION, LIFT, DRILL, BLOODLETTERPUNCH, PHASE, SPIN, DASH, GRAPPLE, TAUNT, DEBUGGER }
}
