/*
 * A shop-list entry for a ShopItem. Initialize creates an inventory slot for the item, shows its
 * icon, name and stock, and sets the cost icon from the ShopItem's cost. UpdateStock colours the
 * count black when the player can afford the cost and red otherwise. PromptPurchase refuses
 * collect-once items already owned and items whose prerequisite is not owned; otherwise it asks
 * the shop for the purchase prompt. TryPurchase runs the inventory's shop transaction and either
 * notifies the shop or raises its invalid-purchase flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopButtonFlag : ListedButtonFlag
{
    [HideInInspector] public ShopButtonList shop;
    [SerializeField] public ShopItem shopItemData;
    
    public CostIcon costIcon;

    public void Initialize(ShopButtonList shop, ShopItem shopItem)
    {
        this.shop = shop;
        // The slot is created here as a new object, distinct from any slot in the player's
        // inventory, and is what TryPurchase hands to the shop transaction.
        this.item = new InventoryData.InventorySlot(shopItem.item);
        this.shopItemData = shopItem;
        this.collectable = shopItem.item;
        this.UpdateDisplay();
        this.UpdateCost();
    }

    public virtual void UpdateCost()
    {
        if (this.item == null) this.item = new InventoryData.InventorySlot(this.collectable);
        this.costIcon.SetTo(this.shopItemData.GetCost());
        // Same sizing as the sell list, but based on the shop's buy button size: size / shrink
        // factor × 1.5.
        if (this.shop) this.costIcon.GetComponent<RectTransform>().sizeDelta = this.shop.buyButtonSize / this.shop.prefabShrinkFactor * 1.5f;
    }

    public override void UpdateStock()
    {
        // Comparing to true makes a null cost count as unaffordable.
        if (this.shopItemData.GetCost()?.playerCanAfford == true)
        {
            this.amountText.color = Color.black;
            this.amountText.text = ColorExtensions.NameColor(Color.black, this.item.amount.ToString());
        }
        else
        {
            this.amountText.color = Color.red;
            this.amountText.text = ColorExtensions.NameColor(Color.red, this.item.amount.ToString());
        }
    }

    public virtual void TryPurchase()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
        // On success, the shop is notified and the green skill visuals are refreshed; on failure,
        // the shop's invalid-purchase flag is raised.
        if (CrabFile.current.inventoryData.DoShopTransaction(this.item, shopItemData.GetCost()))
        {
            this.shop.OnPurchased(this);
            Debug.Log(this.item + " was purchased at the shop!");
            SkillTreeData.UpdateGreenSkillVisuals();
            
        }
        else
        {
            Debug.Log("Unable to purchase " + this.collectable + " because you currently cannot pay its cost");
            if(control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
            this.shop.invalidPurchaseCheckFlag = true;
        }
    }

    public virtual void PromptPurchase()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
        // Checked in order: a collect-once item already owned fails first, then a missing
        // prerequisite; only when both checks pass does the shop show its prompt.
        if (this.collectable.groupMode == CollectableItemData.CollectGroupMode.CollectOnce && CrabFile.current.inventoryData.HasItem(this.collectable))
        {
            UnityEngine.Debug.Log("This item is in your inventory already!");
            UnityEngine.Debug.Log("You now have " + CrabFile.current.inventoryData.GetAmount(this.collectable).ToString());
            UnityEngine.Debug.Log("<hr>");
            if(control)FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
        }
        else if (this.shopItemData.prerequisite == null || CrabFile.current.inventoryData.HasItem(this.shopItemData.prerequisite))
        {
            this.shop.PurchaseCostPrompt(this);
        }
        else
        {
            UnityEngine.Debug.Log("You need " + this.shopItemData.prerequisite + " to purchase this item!");
            UnityEngine.Debug.Log("<hr>");
            if(control)FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
        }
    }

    public virtual void Select()
    {
        this.shop.UpdateBuyout(this);
    }
}
