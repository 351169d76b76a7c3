/*
 * A sell-list entry for one collectable. Initialize takes the current save's inventory slot for
 * the item and its clip sale price, then fills the icon, name, stock and a clips cost icon.
 * TrySale sells up to the requested amount and TrySellAll sells the whole stack, both through the
 * inventory's sell transaction. When the item is absent or its count is zero, both play a fail
 * sound and raise the shop's invalidSaleCheckFlag. PromptSale and Select hand this entry to the
 * shop list.
 */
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
        this.item = CrabFile.current.inventoryData[sellItem];
        this.cost = this.item.LookupItem().clipSaleCost;
        this.UpdateDisplay();
        this.UpdateCost();
    }

    public virtual void UpdateCost()
    {
        // A null slot is replaced with a fresh slot for the collectable before the price is read
        // from it.
        if (this.item == null) this.item = new InventoryData.InventorySlot(this.collectable);
        this.cost = this.item.LookupItem().clipSaleCost;
        this.costIcon.Initialize(CostIcon.CostType.clips, this.cost);
        // The cost icon size is the shop's sell button size divided by its shrink factor, times
        // 1.5: 100×100 with a factor of 2 gives 75×75.
        if (this.shop) this.costIcon.GetComponent<RectTransform>().sizeDelta = this.shop.sellButtonSize / this.shop.prefabShrinkFactor * 1.5f;
        // A stock below one shows the bare number; otherwise the number is wrapped in green by
        // NameColor.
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
        if(CrabFile.current.inventoryData[this.collectable] is InventoryData.InventorySlot soldItem)
        {
            // The sale is limited to what is owned: asking for 5 with 3 owned sells 3, and owning
            // 0 gives 0, which takes the fail branch.
            int sell = Mathf.Min(soldItem.amount, amount);
            if (sell > 0)
            {
                CrabFile.current.inventoryData.DoSellTransaction(soldItem, sell);
                Debug.Log(this.collectable + " was sold!");
            }
            else
            {
                Debug.Log("Unable to sell " + this.collectable + " because you currently do not have that item.");
                if (control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
                // Raised for the shop list to read; nothing here clears it.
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
        if (CrabFile.current.inventoryData[this.collectable] is InventoryData.InventorySlot soldItem)
        {
            if (soldItem.amount > 0)
            {
                // Sells the entire owned amount in one transaction.
                CrabFile.current.inventoryData.DoSellTransaction(soldItem, soldItem.amount);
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
        this.shop.SellCostPrompt(this);
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
    }

    public virtual void Select()
    {
        this.shop.UpdateBuyout(this);
    }
}
