using UnityEngine;

// A point the spear can be loaded with, standing where its owner stood
public class Footstool
{
    public Component owner;
    public Vector3 position;

    public Footstool(Component owner)
    {
        this.owner = owner;
        position = owner.transform.position;
    }
}
