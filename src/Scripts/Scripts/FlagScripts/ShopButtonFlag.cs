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
        this.item = new InventoryData.InventorySlot(shopItem.collectableReference);
        this.shopItemData = shopItem;
        this.collectable = shopItem.collectableReference;
        this.UpdateDisplay();
        this.UpdateCost();
    }

    public virtual void UpdateCost()
    {
        if (this.item == null) this.item = new InventoryData.InventorySlot(this.collectable);
        this.costIcon = CostIcon.FromCurrencyType(this.shopItemData.costDisplayType);
        if (this.shop) this.costIcon.spriteRenderer.size = this.shop.buyButtonSize / this.shop.prefabShrinkFactor * 1.5f;
    }

    public override void UpdateStock()
    {
        if (this.shop.GetPlayer().GetCurrencyCount(this.shopItemData.costDisplayType) >= this.shopItemData.cost)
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
        if (this.shop.GetPlayer().inventory.HasCurrencyAmountSufficient(shopItemData.costDisplayType, shopItemData.cost))
        {
            this.shop.GetPlayer().inventory.DoShopTransaction(this.item, this.shopItemData.cost);
            Debug.Log(this.item + " was purchased at the shop!");
            SkillTreeData.UpdateGreenSkillVisuals();
            
        }
        else
        {
            Debug.Log("Unable to purchase " + this.collectable + " because you currently do not have enough " + this.shopItemData.costDisplayType);
            if(control) FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
            this.shop.invalidPurchaseCheckFlag = true;
        }
    }

    public virtual void PromptPurchase()
    {
        if (control) FMODUnity.RuntimeManager.PlayOneShot(clickSound, transform.position);
        if (this.item.DemandsDefinition(this.shop.player.inventory, out collectableItem cDef) && cDef.collectableObject.GetType() == typeof(AbilityData))
        {
            UnityEngine.Debug.Log("This item is in your inventory already!");
            UnityEngine.Debug.Log("You now have " + cDef.amount.ToString());
            UnityEngine.Debug.Log("<hr>");
            if(control)FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
        }
        else if (this.item.itemData.GetType() != typeof(AbilityData) || !(this.item.itemData as AbilityData).Prerequisites(this.shop.player))
        {
            this.shop.PurchaseCostPrompt(this.shop.player, shopItemData, 1, this.shopItemData.cost, this.shopItemData.costDisplayType);
        }
        else
        {
            UnityEngine.Debug.Log("You have not unlocked enough skills in " + (this.item.itemData as AbilityData).prerequisiteSkillLine + " to purchase this item!");
            UnityEngine.Debug.Log("Your level is " + SkillTreeData.skillTreeLevels[(this.item.itemData as AbilityData).prerequisiteSkillLine] + " and needs to me at least " + (this.item.itemData as AbilityData).prerequisiteRequiredLevel);
            UnityEngine.Debug.Log("<hr>");
            if(control)FMODUnity.RuntimeManager.PlayOneShot(CrabMenu.instance.confirmFail);
        }
    }

    public virtual void Select()
    {
        this.shop.UpdateBuyout(this);
    }
}
