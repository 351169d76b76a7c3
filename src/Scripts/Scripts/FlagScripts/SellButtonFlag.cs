using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class SellButtonFlag : ListedButtonFlag
{
    [HideInInspector] public SellButtonList shop;
    [SerializeField] public CollectableItemData sellItemData;
    [ReadOnly] public int cost;
    public CostIcon costIcon;

    public void Initialize(SellButtonList shop, CollectableItemData sellItem)
    {
        this.shop = shop;
        this.collectable = sellItem;
        this.item = new InventoryData.InventorySlot(sellItem);
        this.cost = this.item.itemData.sellCost;
        this.UpdateDisplay();
        this.UpdateCost();
    }

    public virtual void UpdateCost()
    {
        if (this.item == null) this.item = new InventoryData.InventorySlot(this.collectable);
        this.cost = this.item.itemData.sellCost;
        this.costIcon = CostIcon.FromCurrencyType(this.item.itemData.currencyType);
        if (this.shop) this.costIcon.spriteRenderer.size = this.shop.sellButtonSize / this.shop.prefabShrinkFactor * 1.5f;
        if (this.item.amount < 1)
        {
            this.amountText.color = Color.red;
            this.amountText.text = this.item.amount.ToString();
        }
        else
        {
            this.amountText.color = Color.red;
            this.amountText.text = ColorExtensions.NameColor(Color.green, this.item.amount.ToString());
        }
    }

    public override void UpdateStock()
    {
        this.amountText.text = this.item.amount.ToString();
    }

    public virtual void TrySale(int amount = 1)
    {
        if(control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
        if(this.collectable.ContainsInventoryItem(this.collectable, this.shop.player.inventory, out InventoryData.InventorySlot soldItem))
        {
            int sell = Mathf.Min(soldItem.amount, amount);
            if (sell > 0)
            {
                this.shop.player.inventory.DoSellTransaction(soldItem, sell);
                Debug.Log(this.collectable + " was sold!");
            }
            else
            {
                Debug.Log("Unable to sell " + this.collectable + " because you currently do not have that item.");
                if (control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
                this.shop.invalidSaleCheckFlag = true;
            }
        }
        else
        {
            Debug.Log("Unable to sell " + this.collectable + " because you currently do not have that item.");
            if (control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
            this.shop.invalidSaleCheckFlag = true;
        }
    }

    public virtual void TrySellAll()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
        if (this.collectable.ContainsInventoryItem(this.collectable, this.shop.player.inventory, out InventoryData.InventorySlot soldItem))
        {
            if (soldItem.amount > 0)
            {
                this.shop.player.inventory.DoSellTransaction(soldItem, soldItem.amount, true);
                Debug.Log(this.collectable + " was sold!");
            }
            else
            {
                Debug.Log("Unable to sell " + this.collectable + " because you currently do not have that item.");
                if (control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
                UnityEngine.Debug.Log("<hr>");
                this.shop.invalidSaleCheckFlag = true;
            }
        }
        else
        {
            Debug.Log("Unable to sell " + this.collectable + " because you currently do not have that item.");
            if (control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
            UnityEngine.Debug.Log("<hr>");
            this.shop.invalidSaleCheckFlag = true;
        }
    }

    public virtual void PromptSale()
    {
        this.shop.SellCostPrompt(this.shop.player, this.item.itemData, 1, this.cost);
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
    }

    public virtual void Select()
    {
        this.shop.UpdateBuyout(this);
    }
}
