/*
 * A menu button for one stowaway inventory slot. Initialize binds the slot and menu, casts the
 * slot's item to StowawayCollectable, shows the equipped state without animation, and sets the
 * thumbnail, weight sprite, name and count. Select tests canBeSelected. On success the menu
 * applies and selects the stowaway. On failure a denied sound plays.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;
using UnityEngine.Serialization;

public class PassengerButtonFlag : ButtonFlag
{
    public PassengerMenu menu;

    public StowawayCollectable stowawayCollectable;

    public TextMeshProUGUI amountText;
    public Image thumbnail;

    public Image weight;

    public Color defaultColor;
    public Color notSelectableColor;

    [BoxGroup("Sounds")]
    public string equipSucceedSound;
    [BoxGroup("Sounds")]
    public string equipFailSound;

    [HideInInspector]
    public InventoryData.InventorySlot inventoryStowaway;

    public Image equipped;
    public Animator boxAnimator;

    public bool canBeSelected
    {
        get
        {
            // An empty slot is never selectable, whatever the menu lists hold.
            if (inventoryStowaway.amount > 0)
            {
                // Selection needs all three conditions: the slot appears in the menu's list for
                // its current slot index, the collectable reports it can add up, and the slot
                // appears in menu.stowaways.
                return (menu.stowawaysInInventory[menu.slot].Contains(inventoryStowaway) &&
                    stowawayCollectable.GetIfCanAddUp() &&
                    menu.stowaways.Contains(inventoryStowaway));
            }
            return false;
        }
    }

    public void Initialize(InventoryData.InventorySlot inventoryStowaway, PassengerMenu menu)
    {
        this.inventoryStowaway = inventoryStowaway;
        this.menu = menu;
        // The cast throws InvalidCastException if the slot holds any other item type.
        stowawayCollectable = (StowawayCollectable)inventoryStowaway.item;
        SetEquipped(animate: false);
        SetThumbnail();

        label.text = stowawayCollectable.GetLocalizedName();
        // For example, an amount of 3 gives the text "x 3".
        amountText.text = string.Concat("x ", inventoryStowaway.amount);
    }

    public void SetEquipped(bool animate = true)
    {
        bool i = IsEquipped();

        equipped.gameObject.SetActive(i);
        // When the stowaway is not equipped, the label and count use notSelectableColor.
        label.color = i ? defaultColor : notSelectableColor;
        amountText.color = i ? defaultColor : notSelectableColor;

        if(animate)
        {
            // The animator crossfades to the "Equipped" or "Unequipped" state over 0.025 of a
            // normalized transition.
            boxAnimator?.CrossFade(string.Concat(i? "Equipped" : "Unequipped"), normalizedTransitionDuration: 0.025f);
        }
    }

    public bool IsEquipped()
    {
        return stowawayCollectable.GetEquipped();
    }

    public void Select()
    {
        if (canBeSelected)
        {
            SelectSucceed();
        }
        else
        {
            SelectFailed();
        }
    }

    public void SelectSucceed()
    {
        menu.OnApplyStowaways(stowawayCollectable, inventoryStowaway);
        menu.SelectStowaway(this);
        boxAnimator.GetComponentInChildren<OnlyCompressToText>().CheckTextOnlyCompress();
    }
    public void SelectFailed(bool becauseHasNone=false)
    {
        // The event path is "event:/", then equipFailSound, then "/PassengerButtonFlagDenied",
        // with all spaces removed. For example, "UI Menu" gives
        // "event:/UIMenu/PassengerButtonFlagDenied".
        FMODUnity.RuntimeManager.PlayOneShot(string.Concat("event:/", (inventoryStowaway.amount == 0 ? equipFailSound  : equipFailSound), "/", nameof(PassengerButtonFlag), "Denied").Replace(" ", ""));
    }

    public void SetThumbnail()
    {
        thumbnail.sprite = stowawayCollectable.icon;
        // Each call creates a new sprite from a fixed 256×32 rect of iconWeight with a centered
        // pivot, so the texture is expected to be at least that size.
        weight.sprite = Sprite.Create(stowawayCollectable.iconWeight, new Rect(0, 0, 256, 32), new Vector2(0.5f, 0.5f));

    }
}
