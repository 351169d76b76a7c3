using UnityEngine;

// The time the game has been open this session, added to the file's play time when it is saved
public class PersistantPlaytimer
{
    static PersistantPlaytimer instance;
    readonly float openedAt = Time.realtimeSinceStartup;

    public static PersistantPlaytimer GetInstance()
    {
        return instance ??= new PersistantPlaytimer();
    }

    public long GetTimeOpen()
    {
        return (long)(Time.realtimeSinceStartup - openedAt);
    }
}
