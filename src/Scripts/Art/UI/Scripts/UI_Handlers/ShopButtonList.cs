using System;
using TMPro;
using UnityEngine;

// A shop's wares: a ShopButtonFlag per item of its ShopData (stock as saved), each bought after a yes/no prompt.
public class ShopButtonList : AutoPopulatedList
{
    public ShopData shopData;
    public YesNoMenuWindow confirmPrompt;
    public TextMeshProUGUI buyoutName, buyoutDescription;
    public Vector2 buyButtonSize = Vector2.one;
    public float prefabShrinkFactor = 1f;
    public bool invalidPurchaseCheckFlag;

    Action onConfirm;

    public override void SpawnCapsules()
    {
        foreach (ShopItem shopItem in shopData.Replicate().UpdateStockFromSave().items)
        {
            ShopButtonFlag flag = Instantiate(buttonPrefab.gameObject, listTransform).GetComponent<ShopButtonFlag>();
            flag.Initialize(this, shopItem);
            listElements.Add(flag.button);
        }
    }

    // The wares spawned anew, the first is selected and the arrows go through them, as in a list filled by hand
    public override void Refresh()
    {
        base.Refresh();
        _startingSelectedObject = null;
        InitializeSelection();
        InitializeNavigation();
    }

    // A purchase is saved to the shop's sales, which take it off the stock; the prompt goes back to the first ware
    public virtual void OnPurchased(ShopButtonFlag button)
    {
        CrabFile.current.storeData.SavePurchase(shopData.shopID, button.shopItemData.name, 1);
        Refresh();
        confirmPrompt.previousSelectedObject = _startingSelectedObject.gameObject;
    }

    public void PurchaseCostPrompt(ShopButtonFlag button)
    {
        Prompt(button.TryPurchase);
    }

    protected void Prompt(Action confirm)
    {
        if (onConfirm == null)
        {
            confirmPrompt.OnComplete += w =>
            {
                if (w.choice) onConfirm();
            };
        }
        onConfirm = confirm;
        confirmPrompt.OpenWindow();
    }

    public void UpdateBuyout(ListedButtonFlag button)
    {
        buyoutName.text = button.collectable.GetLocalizedName();
        buyoutDescription.text = button.collectable.GetLocalizedDesc();
    }
}
