using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewInventoryShell", menuName = "Data/Inventory/ShellData", order = 0)]
public class ShellCollectable : CollectableItemData
{
    /// <summary>
    /// The cast to int indexes shellInsuranceCost, so this order must match that array, Dogwater at
    /// 0.
    /// </summary>
    public enum InsuranceRarity { Dogwater, Common, Uncommon, Rare, UltraRare, SecretRare } // Rarity for the shell's Insurance cost, by default, is the same as each shell's Rarity, can be manually overwritten below

    public bool cantInsure;                     // Toggle whether or not this shell can be Insured
    public InsuranceRarity insuranceRarity;     // Rarity of the shell, determines cost of Insurance
    public int overrideInsuranceCost;           // if above 0, overrides the base cost of Insurance
    public Sprite generatedIcon;
    public ScriptableObject customAction;       // What picking the shell up does instead of wearing it (e.g. Collectable.EquipHammer)

    public int GetInsureanceCost()
    {
        // Only a positive override wins; 0 or a negative value falls back to the rarity table.
        if(overrideInsuranceCost > 0)
        {
            return overrideInsuranceCost;
        }

        return GlobalSettings.settings.shellInsuranceCost[(int)insuranceRarity];
    }

    public Shell GetShellPrefab()
    {
        // Prefabs are matched on stats.displayName. Logs and returns null when none matches.
        foreach (var shell in AssetListCollection.instance.shells)
        {
            if (shell.GetComponent<Shell>().stats.displayName == this.displayName)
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
        // Needs a slot for this shell in the current save; the insurance check below reads it.
        var slot = GetInventorySlot();

        foreach (var shell in AssetListCollection.instance.shells)
        {
            if (shell.GetComponent<Shell>().stats.displayName == this.displayName)
            {
                Debug.Log($"Setting current stealthController to {this.displayName}");
                Shell _sh = shell.GetComponent<Shell>();
                Player.instance.TakeShell(shell.gameObject);

                // Prevent shell from being broken if player has it insured.
                if (slot.LookupItem() is ShellCollectable cShell && cShell.rarity > Rarity.None)
                {
                    // -1 is the amount InsureShell and SetStartAndEquip write. Slots holding it
                    // take the else branch and get no insurance count.
                    if (slot.amount != -1 && _sh.stats.shellCollectable.rarity == Rarity.None)
                    {
                        _sh.amountInsured = CrabFile.current.GetInt("amountInsured");

                        // Force insurance if hp equals 0
                        if (_sh.amountInsured <= 0 || CrabFile.current.inventoryData.GetNumberOfUnlockedAdaptations() <= 0)
                        {
                            InsureShell(false);
                            _sh.amountInsured = AssetListCollection.instance.shells.Find(x => x.name == this.displayName).GetComponent<Shell>().stats.startingHealth;
                        }

                        Debug.Log($"Shell has been equipped with insurance, next time it hits 0 its insurance count will be cleared but not the shell itself: insurance = {_sh.amountInsured}");
                    }
                    else
                    {
                        _sh.amountInsured = 0;
                    }
                }
                else
                {
                    _sh.amountInsured = 0;
                }

                Debug.Log($"Current Shell Stats: {Player.instance.shell.currentHealth}, {Player.instance.shell.startingHealth}, {((Entity)Player.instance.shell).stats.damageMultiplier.value}");

                return shell.GetComponent<Shell>();
            }
        }

        Debug.LogError($"Inventory slot does not exist for shell named {this.displayName}");
        return null;
    }

    [Button]
    public void SetStartAndEquip()
    {
        // The slot is stored and set to -1 before Equip, so Equip already sees the -1 marker.
        CrabFile.current.inventoryData.startingShell = GetInventorySlot();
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
        // Equip, HasItem and the shell counters all read this -1.
        GetInventorySlot().amount = -1;
        CrabFile.current.SetString("selectedInsuredShell", GetInventorySlot().name);

        Debug.Log("GlobalSettings.settings.pickupSFX.Path: " + GlobalSettings.settings.pickupSFX.Path);

        AudioManager.PlayOneShot(GlobalSettings.settings.pickupSFX.Path);

        // This uses the asset name, while selectedInsuredShell above holds the slot name.
        CrabFile.current.currShellName = name;
        CrabFile.current.SetBool("boughtShell", fromBuyShell);
        // Both flags follow fromBuyShell, so insuring with false clears them.
        CrabFile.current.SetBool("shellHasBeenInsured", fromBuyShell);
        
        if(fromBuyShell)
        {
            CrabFile.current.inventoryData.TryShowStopper(this);
        }

        Equip();
    }

    public void UninsureShell()
    {
        CrabFile.current.SetBool("shellHasBeenInsured", false);
        SaveDataMgr.SaveGameData();
    }

    public override Sprite GetIcon()
    {
        // The generated icon wins whenever one is set.
        if (generatedIcon != null)
        {
            return generatedIcon;
        }

        return this.icon;
    }
}
