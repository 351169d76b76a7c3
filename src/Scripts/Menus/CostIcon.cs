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

    public void UpdateAmountText() {
        amountText.text = amount.ToString();
    }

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
