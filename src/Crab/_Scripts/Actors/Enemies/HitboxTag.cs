/// <summary>
/// Flag values are powers of two, so tags combine: SPEAR | BREAKABLE is 3.
/// </summary>
[System.Flags]
public enum HitboxTag
{
    NONE = 0,
    SPEAR = 1,
    BREAKABLE = 2
}
