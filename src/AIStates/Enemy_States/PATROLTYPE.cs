/// <summary>
/// Patrol route kinds for enemies; INVALID is first, so zero-valued default.
/// </summary>
public enum PATROLTYPE
{
    INVALID,
    ROAM,
    CYCLE,
    PING_PONG,
    RIGHT_TO_LEFT
}
