/*
 * Shows one price on a shop button: one of three icons plus an amount, set from a Cost, from a raw
 * umami value, or from explicit arguments. Initialize is the one path that stores the type and
 * amount. canBePurchased compares that amount with what the player holds in the matching currency.
 */
using TMPro;
using UnityEngine;

public class CostIcon : MonoBehaviour {

    public enum CostType {
        clips,
        umami,
        item
    }


    public CostType costType;
    public int amount;
    public JunkCollectable item;


    public GameObject breadIcon;
    public GameObject umamiIcon;
    public GameObject itemIcon;

    public TextMeshProUGUI amountText;



    /// <summary>
    /// All three icons are hidden first, so only the one for costType stays on. item is kept only
    /// for the item check in canBePurchased.
    /// </summary>
    public void Initialize(CostType costType, int amount, JunkCollectable item = null) {
        this.costType = costType;
        this.amount = amount;
        this.item = item;
        breadIcon.SetActive(false);
        umamiIcon.SetActive(false);
        itemIcon.SetActive(false);
        switch (costType) {
            case CostType.clips:
                breadIcon.SetActive(true);
                break;
            case CostType.umami:
                umamiIcon.SetActive(true);
                break;
            case CostType.item:
                itemIcon.SetActive(true);
                break;
        }
        UpdateAmountText();
    }

    // Shows a shop Cost: its clips, else its umami, else its first item
    public void SetTo(Cost cost) {
        // A null Cost gives clips 0. A Cost with no clips, no umami and no items gives umami 0.
        if (cost == null) Initialize(CostType.clips, 0);
        else if (cost.clipCost > 0) Initialize(CostType.clips, cost.clipCost);
        else if (cost.umamiCost > 0 || cost.itemCost.Length == 0) Initialize(CostType.umami, cost.umamiCost);
        else Initialize(CostType.item, cost.itemCost[0].amount, cost.itemCost[0]);
    }

    // An umami price beside what the player holds: red when it can't be paid
    public void SetTo(int cost, int held) {
        Initialize(CostType.umami, cost);
        amountText.color = held >= cost ? Color.black : Color.red;
    }

    public void UpdateAmountText() {
        amountText.text = amount.ToString();
    }

    /// <summary>
    /// Item costs are checked against the current file's inventory; a type that matches no case
    /// counts as affordable.
    /// </summary>
    public bool canBePurchased {
        get {
            switch (costType) {
                case CostType.clips:
                    return Player.instance.clips >= amount;
                case CostType.umami:
                    return Player.instance.higherUp >= amount;
                case CostType.item:
                    return CrabFile.current.inventoryData.GetAmount(item) >= amount;
            }
            return true;
        }
    }
}
