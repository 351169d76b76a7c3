// An item the player has obtained: its inventory slot, its class (rarity) and the pickup script it still runs
public class InventoryItem
{
    public class Interpretation { public InventoryPickup.scriptInterpret pickupScript; }
    public class ItemClass { public CollectableItemData.Rarity value; }

    public InventoryData.InventorySlot slot;
    public Interpretation interpreted = new Interpretation();
    public Interpretation script = new Interpretation();
    public ItemClass Class = new ItemClass();

    public InventoryItem(InventoryData.InventorySlot slot, CollectableItemData data)
    {
        this.slot = slot;
        Class.value = data.rarity;
    }

    public void UpdateScript(Interpretation interpretation)
    {
        script.pickupScript = interpretation.pickupScript;
    }
}
