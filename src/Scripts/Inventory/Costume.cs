using System;

// A costume's settings, listed in the global settings by the costume collectable's summary index
[Serializable]
public class Costume
{
    public string name;
    public bool onlyUnlockedAfterBeatingGame;
}
