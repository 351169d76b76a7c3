using UnityEngine;

// The player's sellable items (those with a clip price), each sold for clips after a yes/no prompt.
public class SellButtonList : ShopButtonList
{
    public Vector2 sellButtonSize = Vector2.one;
    public bool invalidSaleCheckFlag;

    public override void SpawnCapsules()
    {
        foreach (InventoryData.InventorySlot slot in CrabFile.current.inventoryData.inventory)
        {
            if (slot.amount < 1 || slot.LookupItem() == null || slot.itemData.clipSaleCost <= 0) continue;
            SellButtonFlag flag = Instantiate(buttonPrefab.gameObject, listTransform).GetComponent<SellButtonFlag>();
            flag.Initialize(this, slot.itemData);
            listElements.Add(flag.button);
        }
    }

    public void SellCostPrompt(SellButtonFlag button)
    {
        Prompt(() => button.TrySale());
    }
}
