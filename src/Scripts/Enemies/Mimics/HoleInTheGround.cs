using System;

// The hole a hermit mimic hides in; taken while it hides, freed once it comes out
[Serializable]
public class HoleInTheGround
{
    public bool occupied = true;

    public void MarkedForUnOccuppation()
    {
        occupied = false;
    }
}
