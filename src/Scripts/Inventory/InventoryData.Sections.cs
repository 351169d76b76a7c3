using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

// The other half of InventoryData: the inventory's sections, its named upgrade slots and the stowaway shuffle.
public partial class InventoryData
{
    public partial class InventorySlot
    {
        public InventorySlot() { }

        public InventorySlot(CollectableItemData data)
        {
            itemData = data;
            name = data != null ? data.displayName : null;
        }

        public CollectableItemData item
        {
            get { return LookupItem(); }
            set { itemData = value; }
        }
    }

    [NonSerialized] public List<InventorySlot> skills = new List<InventorySlot>();
    [NonSerialized] public List<InventorySlot> keys = new List<InventorySlot>();
    [NonSerialized] public List<InventorySlot> upgrades = new List<InventorySlot>();
    [NonSerialized] public List<InventorySlot> userMessages = new List<InventorySlot>();

    // Common and uncommon stowaways in the order new ones are handed out
    [NonSerialized] public List<StowawayCollectable> commonOrder;
    public int passengerIteratorat;
    public bool hitMaxStowawayItems;
    // When set, a stat changed in the inspector pulls the player's levels down to it
    public bool listenToStatUpgradesOnValueChanged;

    List<CollectableItemData> masterList { get { return InventoryMasterList.staticList; } }
    CustomisationPanel uiPanel { get { return CustomisationPanel.instance; } }

    InventorySlot healthUpgrades { get { return this["Max HP Boost"]; } }
    InventorySlot whorlsSlot { get { return this["Whorls"]; } }
    InventorySlot forkUpgrades { get { return this["Fork"]; } }
    InventorySlot heartkelpSlot { get { return this["Heartkelp"]; } }
    InventorySlot heartkelpDoSlot { get { return this["Heartkelp Pod"]; } }
    InventorySlot heartkelpUpgrades { get { return this["Max Heartkelp"]; } }
    InventorySlot umamiUpgrades { get { return this["Max Umami Crystal"]; } }
    InventorySlot barbedHookUpgrades { get { return this["Barbed Hook"]; } }

    public InventorySlot GetInventorySlotByName(List<InventorySlot> slots, string slotName)
    {
        return slots?.Find(s => s.name == slotName);
    }

    // A section holds a slot for every master list item of the type; the slot is the inventory's own
    List<InventorySlot> GenerateInvSectionFromMasterList(InventoryMasterList master, Type section)
    {
        inventory ??= new List<InventorySlot>();
        List<InventorySlot> slots = new List<InventorySlot>();
        foreach (CollectableItemData item in master._inventoryList)
        {
            if (item.GetType() != section)
                continue;

            InventorySlot slot = this[item.displayName];
            if (slot == null)
            {
                slot = new InventorySlot(item);
                slot.amount = item.max == -1 ? -1 : 0;
                inventory.Add(slot);
            }
            slots.Add(slot);
        }
        return slots;
    }

    // The sections as the master list sorts its items: for a new inventory, and for one read from a save, which keeps
    // its slots but not its sections
    public void LoadSections()
    {
        InventoryMasterList masterList = InventoryMasterList.LoadMaster();

        costumes        = GenerateInvSectionFromMasterList(masterList, typeof(CostumeCollectable));
        passengers      = GenerateInvSectionFromMasterList(masterList, typeof(StowawayCollectable));
        umamiAttacks    = GenerateInvSectionFromMasterList(masterList, typeof(AdaptationCollectable));
        junk            = GenerateInvSectionFromMasterList(masterList, typeof(JunkCollectable));
        shellHistory    = GenerateInvSectionFromMasterList(masterList, typeof(ShellCollectable));
        moonsnailHistory = GenerateInvSectionFromMasterList(masterList, typeof(MoonsnailCollectable));
    }

    List<StowawayCollectable> GetShuffledCommonUncommonStowaways()
    {
        List<StowawayCollectable> order = new List<StowawayCollectable>();
        foreach (CollectableItemData item in masterList)
        {
            if (item is StowawayCollectable s && (s.rarity == CollectableItemData.Rarity.Common || s.rarity == CollectableItemData.Rarity.Uncommon))
                order.Add(s);
        }
        for (int i = order.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (order[i], order[j]) = (order[j], order[i]);
        }
        return order;
    }

    // A shop sale: pays the cost, then takes one of the slot's item
    public bool DoShopTransaction(InventorySlot slot, Cost cost)
    {
        if (cost == null || !cost.TakeCost()) return false;
        AdjustAmount(slot.LookupItem(), 1);
        return true;
    }

    // An adaptation bought in Topoda's shop joins the adaptations once
    public void AddUniqueShellAdaptation(AdaptationCollectable adaptation)
    {
        InventorySlot slot = this[adaptation];
        if (slot == null) inventory.Add(slot = new InventorySlot(adaptation));
        if (!umamiAttacks.Contains(slot)) umamiAttacks.Add(slot);
    }

    public int questProgress;

    public void SetQuestProgress(int step)
    {
        questProgress = Mathf.Max(questProgress, step);
    }

    // Sells amount of the slot's item for its clip price
    public void DoSellTransaction(InventorySlot slot, int amount)
    {
        AdjustAmount(slot.name, -amount);
        wallet.AddCurrency(CURRENCY.Clips, slot.LookupItem().clipSaleCost * amount);
    }
}
