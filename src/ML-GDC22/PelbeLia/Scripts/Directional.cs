/// <summary>
/// Three directions; Neutral comes first and so is the default value.
/// </summary>
public enum Directional
{
    Neutral,
    Forward,
    Backward
}
