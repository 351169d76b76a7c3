public partial class InventoryPickup
{
    // What picking the item up still runs: NONE once it has been obtained
    public enum scriptInterpret { PICKUP, NONE }
}
