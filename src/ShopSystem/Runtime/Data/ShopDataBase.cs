/*
 * Base for every shop asset kind: holds the warp icon and an operational flag, and both of its
 * affordability checks answer true unless a subclass overrides them.
 */
using UnityEngine;

public class ShopDataBase : ScriptableObject
{
    public Sprite warpNotificationIcon;
    // The shop is open for business
    public bool operational = true;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual bool UpdateAndCheckAffordability() => true;
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual bool HasAffordableItem() => true;
}
