using UnityEngine;

// The game's physics layers: Bubbly and CHARACTER are layer indices, Level is the mask of the level geometry
public static class Layers
{
    public static readonly int Bubbly = LayerMask.NameToLayer("Bubbly");
    public static readonly int CHARACTER = LayerMask.NameToLayer("Character");
    public static readonly int Level = LayerMask.GetMask("Level");
}
