/// <summary>
/// Hit strengths, from none to grabbed; NONE is the zero default.
/// </summary>
public enum HITWEIGHT
{
    NONE,
    LIGHT,
    MEDIUM,
    HEAVY,
    KNOCKBACK,
    STUNNED,
    GRABBED
}
