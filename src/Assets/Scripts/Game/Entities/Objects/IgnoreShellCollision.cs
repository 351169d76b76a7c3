/*
 * Once the assigned entity raises NoLongerSpears, collisions between that entity's object and the
 * player's current shell are turned off through the utility Physics wrapper.
 */
using DG.Tweening;
using NaughtyAttributes;
using System.Runtime.CompilerServices;
using UnityEngine;
using Physics = RLUtilities.Physics;

public class IgnoreShellCollision : MonoBehaviour
{
    [Required] public Entity entity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if(entity == null)
        {
            // Without an entity it logs the object's hierarchy path and never subscribes, so the
            // shell keeps colliding.
            Debug.LogError(transform.GetPath() + " has no entity assigned");
            return;
        }
        entity.NoLongerSpears += IgnoreShells;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IgnoreShells()
    {
        Physics.IgnoreCollision(entity.gameObject, Player.instance.shell.gameObject, true);
    }
}
