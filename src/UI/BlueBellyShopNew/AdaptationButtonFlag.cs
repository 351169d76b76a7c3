/*
 * A shop button for one adaptation, bought with Umami Crystals. Initialize binds the adaptation
 * and its shop list, takes the adaptation's scrapCost as the price and refreshes the cost, level,
 * icon and name shown. TryPurchase buys a level when the wallet covers the price and the level is
 * below 2. It then equips the adaptation through the shop, deducts the price and refreshes the
 * button. PromptPurchase hides the shop's parent and hands this button to the shop's cost prompt.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

public class AdaptationButtonFlag : ShopButtonFlag
{
    public CostIcon costIcon;

    public AdaptationCollectable adaptationData;
    public AdaptationShopButtonList adaptationShop;

    public int purchaseCost;

    [ReadOnly]
    public int levelToPurchase;

    public void Initialize(AdaptationCollectable adaptationData, AdaptationShopButtonList l)
    {
        this.adaptationData = adaptationData;
        this.adaptationShop = l;

        amountText.text = adaptationData.levelToPurchase.ToString();
        // The price is copied only here, so a later change to scrapCost is not shown until
        // Initialize runs again.
        purchaseCost = adaptationData.scrapCost;

        RefreshButtonUI();
    }

    public void RefreshButtonUI()
    {
        UpdateCost();
        UpdateLevelDisplay();
        UpdateAdaptIcon();
        SetNextAdaptationName();

    }

    public void SetNextAdaptationName()
    {
        // At level 0 the base localized name is shown; at any higher level upgradedName is shown
        // instead.
        if (adaptationData.levelToPurchase == 0)
        {
            label.text = adaptationData.GetLocalizedName();
        }
        else
        {
            label.text = adaptationData.upgradedName;
        }
    }

    public void UpdateCost()
    {
        var currency = InventoryData.CURRENCY.UmamiCrystals;
        // The icon receives both the price and the current Umami Crystal balance.
        costIcon.SetTo(purchaseCost, adaptationShop.inventory.wallet[currency]);

        // This keeps the read-only inspector copy of the level in step with the adaptation data.
        levelToPurchase = adaptationData.levelToPurchase;
    }

    public virtual void Select()
    {
        adaptationShop.SelectAdaptationButtonFlag(this);

    }
    public override void PromptPurchase()
    {
        //do visual stuff
        adaptationShop.parent.SetActive(false);
        adaptationShop.PurchaseCostPrompt(this);
        adaptationData.GainIndefiniteExposure(); //when adaptation button is clicked on


        /** For the STH Restock Quest **/
        if (CrabFile.current != null) CrabFile.current.inventoryData?.SetQuestProgress(3);
    }

    public void UpdateLevelDisplay()
    {
        amountText.text = adaptationData.levelToPurchase.ToString();
    }

    public void UpdateAdaptIcon()
    {
        icon.sprite = adaptationData.icon;
    }

    public bool CanPurchase()
    {
        // A balance equal to the price is enough. For example, 30 crystals buy an item that costs
        // 30.
        return adaptationShop.inventory.wallet[InventoryData.CURRENCY.UmamiCrystals] >= purchaseCost;
    }

    public override void TryPurchase()
    {
        
        if (CanPurchase()) //does up
        {
            // On the first purchase only, the adaptation is flagged as bought in the shop and
            // added to the inventory as a unique shell adaptation.
            if (adaptationData.levelToPurchase == 0)
            {
                //is base adaptation.
                adaptationData.gotInShop = true; //saves direction that the shop has put shells on
                CrabFile.current.inventoryData.AddUniqueShellAdaptation(adaptationData);
            }
            // Levels 0 and 1 can be bought, so there are at most two purchases. At level 2 a click
            // does nothing, even with enough crystals.
            if (adaptationData.levelToPurchase < 2)
            {

                //levelUP
                if (adaptationData.levelToPurchase == 0)
                {
                    CrabFile.current.inventoryData.TryShowStopper(adaptationData); //Shell gain on first time purchase
                }

                adaptationData.levelToPurchase += 1; //incriment the level
                adaptationData.RepresentLevelGained(); //unique for each shell

                adaptationShop.EquipShellAdaptation(this, true);
                // The price is passed as a negative amount, which takes it out of the wallet. The
                // deduction comes after the equip call.
                adaptationShop.inventory.wallet.AddCurrency(InventoryData.CURRENCY.UmamiCrystals, -purchaseCost);

                RefreshButtonUI();

            }

            

        }
    }
}
