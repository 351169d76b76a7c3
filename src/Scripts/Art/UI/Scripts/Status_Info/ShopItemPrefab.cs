using UnityEngine.UI;

// A shop list's prefab button for one ShopItem
public class ShopItemPrefab : Selectable
{
    public ShopItem shopItem;
    public bool isInventory;
}
