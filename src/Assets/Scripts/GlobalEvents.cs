using System;

//Events of the whole game that anything may listen to
public static class GlobalEvents
{
    public static Action OnPlayerHit;
}
