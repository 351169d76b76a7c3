using UnityEngine;

public class TheFish : InteractableEntity
{
    public Animator anim;
}
