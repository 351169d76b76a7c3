using UnityEngine;

public class ShopDataBase : ScriptableObject
{
    public Sprite warpNotificationIcon;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual bool UpdateAndCheckAffordability() => true;
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual bool HasAffordableItem() => true;
}
