using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewInventoryShell", menuName = "Data/Inventory/ShellData", order = 0)]
public class ShellCollectable : CollectableItemData
{
    public enum InsuranceRarity { Dogwater, Common, Uncommon, Rare, UltraRare, SecretRare } // Rarity for the shell's Insurance cost, by default, is the same as each shell's Rarity, can be manually overwritten below

    public bool cantInsure;                     // Toggle whether or not this shell can be Insured
    public InsuranceRarity insuranceRarity;     // Rarity of the shell, determines cost of Insurance
    public int overrideInsuranceCost;           // if above 0, overrides the base cost of Insurance
    public Sprite generatedIcon;

    public int GetInsureanceCost()
    {
        if(overrideInsuranceCost > 0)
        {
            return overrideInsuranceCost;
        }

        return GameSave.instance.shellInsuranceCost[insuranceRarity];
    }

    public Shell GetShellPrefab()
    {
        foreach (var shell in GameSave.instance.masterShellList)
        {
            if (shell.GetComponent<Shell>().cData.displayName == this.displayName)
            {
                return shell.GetComponent<Shell>();
            }
        }

        Debug.LogError($"Inventory slot does not exist for shell named {this.displayName}");
        return null;
    }

    [Button]
    public Shell Equip()
    {
        var slot = GetInventorySlot();

        foreach (var shell in GameSave.instance.masterShellList)
        {
            if (shell.GetComponent<Shell>().cData.displayName == this.displayName)
            {
                Debug.Log($"Setting current stealthController to {this.displayName}");
                Shell _sh = shell.GetComponent<Shell>();
                Player.instance.stealthController.currentShell = shell.GetComponentInChildren<ShellObject>();

                // Prevent shell from being broken if player has it insured.
                if (slot.LookupItem() is ShellCollectable cShell && cShell.rarity > Rarity.None)
                {
                    if (slot.amount != -1 && _sh.cData.rarity == Rarity.None)
                    {
                        _sh.cData.amountInsured = GameSave.instance.AmountInsured;

                        // Force insurance if hp equals 0
                        if (_sh.cData.amountInsured <= 0 || GameSave.instance.inventory.GetNumberOfUnlockedAdaptations() <= 0)
                        {
                            InsureShell(false);
                            _sh.cData.amountInsured = GameSave.instance.masterShellList.Find(x => x.name == this.displayName).GetComponent<Shell>().cData.hp;
                        }

                        Debug.Log($"Shell has been equipped with insurance, next time it hits 0 its insurance count will be cleared but not the shell itself: insurance = {_sh.cData.amountInsured}");
                    }
                    else
                    {
                        _sh.cData.amountInsured = 0;
                    }
                }
                else
                {
                    _sh.cData.amountInsured = 0;
                }

                Debug.Log($"Current Shell Stats: {Player.instance.stealthController.currentShell.currentHealth}, {Player.instance.stealthController.currentShell.maxHealth}, {Player.instance.stealthController.currentShell.curDamage.value}");

                return shell.GetComponent<Shell>();
            }
        }

        Debug.LogError($"Inventory slot does not exist for shell named {this.displayName}");
        return null;
    }

    [Button]
    public void SetStartAndEquip()
    {
        GameSave.instance.inventory.startingShell = GetInventorySlot();
        GetInventorySlot().amount = -1;
        Equip();
    }

    [Button]
    public void SetAsStartingShell()
    {
        SetStartAndEquip();
    }
    
    /// <summary>
    /// <para>Mark a shell as insured and equips it</para>
    /// <para>This will prevent of its removal from inventory until death and not let you buy more shells until you discard selected insurance</para>
    /// </summary>
    ///
    /// <param name="fromBuyShell">
    /// <para>Should be true when spending pearls to Insure a shell.</para>
    /// <para>Prevent a second store pop-up from appearing after player has already picked up a shell.</para>
    /// </param>
    [Button]
    public void InsureShell(bool fromBuyShell)
    {
        GetInventorySlot().amount = -1;
        GameSave.instance.selectedInsuredShell = GetInventorySlot().name;

        Debug.Log("GameSave.instance.pickupSFX.FMODPath: " + GameSave.instance.pickupSFX.FMODPath);

        AudioManager.PlayInteractiveWindowAudio(GameSave.instance.pickupSFX.FMODPath);

        GameSave.instance.SetShell(name);
        GameSave.instance.emporiumData.boughtShell = fromBuyShell;
        GameSave.instance.storeWindow.popupInfo.shellHasBeenInsured = fromBuyShell;
        
        if(fromBuyShell)
        {
            GameSave.instance.popUpManager.RestartInsurancePopup();
        }

        Equip();
    }

    public void UninsureShell()
    {
        GameSave.instance.storeWindow.popupInfo.shellHasBeenInsured = false;
        GameSave.Save();
    }

    public override Sprite GetIcon()
    {
        if (generatedIcon != null)
        {
            return generatedIcon;
        }

        return this.icon;
    }
}
