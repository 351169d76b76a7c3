// A line of an InventoryList: the reward's name, amount and icon.
public class InventoryCapsule : ListedButtonFlag
{
    public InventoryList ListRef;
    public RewardInfo reward;

    public void SetItem(RewardInfo r)
    {
        reward = r;
        label.text = r.name;
        amountText.text = r.amount.ToString();
        if (r.icon != null) icon.sprite = r.icon;
    }
}
