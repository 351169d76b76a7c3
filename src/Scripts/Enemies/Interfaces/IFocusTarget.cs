/*
 * Contract for a focusable object: whether focus is allowed, its center, a focus position, and
 * line-of-sight flags.
 */
using UnityEngine;

namespace PelbeLia.Enemies
{
    public interface IFocusTarget
    {
        bool canBeFocused { get; }
        Vector3 GetCenter();
        Vector3 GetFocusPos(bool useOverride);
        bool ignoreLineOfSight { get; }
        bool hasView { get; }
    }
}
