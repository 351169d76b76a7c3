/*
 * Keeps the player's inventory as a ScriptableObject: a wallet, stat tiers, one serialized list of
 * named slots, runtime per-category lists and the names of equipped items. Slots are tied to
 * master-list items by display name, and item lookups go through InventoryMasterList, which
 * reloads its list from JSON on each lookup. A new inventory comes from Init and
 * CreateNewFromMasterlist, while CleanInventory removes duplicates, culls stale slots and adds new
 * master items. Amount changes through AdjustAmount end in OnInventoryUpdated, which re-sorts,
 * reapplies the equipped passenger and techniques, syncs stat tiers with Player and notifies the
 * save manager. Many methods reach through CrabFile.current, Player.instance or
 * PassengerManager.instance, so those must exist before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "Game Data/Inventory/Inventory")]
public partial class InventoryData : ScriptableObject
{
    /// <summary>
    /// Two currency counters stored as plain ints; the indexer routes through GetCurrencyAmount and
    /// SetCurrency, so wallet[c] += n reads and writes through those two switches.
    /// </summary>
    [Serializable]
    public class Wallet
    {
        public int UmamiCrystals;
        public int clips;

        public int this[CURRENCY c]
        {
            get { return GetCurrencyAmount(c); }
            set { SetCurrency(c, value); }
        }

        /// <summary>
        /// Every value other than UmamiCrystals, None included, falls to the default case and reads
        /// clips.
        /// </summary>
        public int GetCurrencyAmount(CURRENCY c)
        {
            switch (c)
            {
                case CURRENCY.UmamiCrystals:
                    return UmamiCrystals;
                case CURRENCY.Clips:
                default:
                    return clips;
            }
        }

        /// <summary>
        /// Here the default case writes UmamiCrystals, so for None a read returns clips while a
        /// write sets crystals: wallet[None] += 5 stores clips + 5 into UmamiCrystals.
        /// </summary>
        public void SetCurrency(CURRENCY c, int val)
        {
            switch (c)
            {
                case CURRENCY.Clips:
                    clips = val;
                    break;
                case CURRENCY.UmamiCrystals:
                default:
                    UmamiCrystals = val;
                    break;
            }
        }

        /// <summary>
        /// amt may be negative to subtract, and routing matches SetCurrency; the HUD gets the
        /// change amount, not the new total, and only when asked and a GUIManager instance exists.
        /// </summary>
        public void AddCurrency(CURRENCY c, int amt, bool updateCurrencyText = true)
        {
            switch (c)
            {
                case CURRENCY.Clips:
                    clips += amt;
                    break;
                case CURRENCY.UmamiCrystals:
                default:
                    UmamiCrystals += amt;
                    break;
            }
            if (updateCurrencyText && GUIManager.instance != null)
            {
                GUIManager.instance.HUD.UpdateCurrencyText(amt);
            }
        }
    }

    /// <summary>
    /// None takes -1 so the two real currencies keep the values 0 and 1.
    /// </summary>
    public enum CURRENCY { None = -1, UmamiCrystals, Clips }
    
    [Serializable]
    public partial class InventorySlot
    {
        [ReadOnly] public string name;
        [Min(0)] public int amount;
        public float floatValue;
        public bool hasBeenAcquired;
        [NonSerialized] public CollectableItemData itemData;

        /// <summary>
        /// Resolves the item by slot name on first use and caches it; itemData is not serialized,
        /// so the lookup runs again after each load, and a name with no master match stays null and
        /// is retried on the next call.
        /// </summary>
        public CollectableItemData LookupItem()
        {
            if (itemData == null)
            {
                itemData = InventoryData.LookupItem(name);
            }

            return itemData;
        }
    }
    
    /// <summary>
    /// Tiers that AlignInventoryToStats keeps in step with Player levels; the Range limits bind
    /// inspector sliders only, and values set from code are not clamped by them.
    /// </summary>
    [Serializable]
    public class StatUpgrades
    {
        [Range(0, 10), OnValueChanged("AlignInventoryToStats")]
        public int hpTier = 2;
        [Range(0, 5), OnValueChanged("AlignInventoryToStats")] 
        public int forkTier = 1;
        /// <summary>
        /// Its slider only allows 0; AlignInventoryToStats copies heartkelpUnlocked into it.
        /// </summary>
        [Range(0, 0), OnValueChanged("AlignInventoryToStats")]
        public int HeartkelpTier = 0;
        [Range(0, 7), OnValueChanged("AlignInventoryToStats")] 
        public int HeartkelpCapTier = 0;
        [Range(0, 6), OnValueChanged("AlignInventoryToStats")] 
        public int umamiCapTier = 0;
        [Range(0, 7), OnValueChanged("AlignInventoryToStats")] 
        public int barbedHookCarryTier = 0;
    }
    
    // -------------------------------------------------------
    // ---------------------- Variables ----------------------
    // -------------------------------------------------------
    [OnValueChanged("AlignInventoryToStats")]
    public StatUpgrades stats;
    public Wallet wallet = new Wallet();

    
    /// <summary>
    /// The one serialized slot list: the indexers, AdjustAmount, GetAmount and HasItem search only
    /// this list.
    /// </summary>
    [BoxGroup("Inventory"), SerializeField]
    public List<InventorySlot> inventory = new List<InventorySlot>();
    /// <summary>
    /// Category views built at runtime and not saved; one slot object can be in both inventory and
    /// a category, which is why DeleteDuplicates removes it from both.
    /// </summary>
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> umamiAttacks;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> passengers;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> junk;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> statItems;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> moonsnailHistory;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> costumes;
    [BoxGroup("Equipped")] public InventorySlot startingShell;
    [BoxGroup("Inventory Data"), NonSerialized] public List<InventorySlot> shellHistory;

    /// <summary>
    /// Dropdown options come from GetCostumeNames, and a change runs Inspector_ChangeCostume.
    /// </summary>
    [BoxGroup("Equipped"), Dropdown("GetCostumeNames"), OnValueChanged("Inspector_ChangeCostume")]
    public string equippedCostume;

    /// <summary>
    /// Names resolved against umamiAttacks by SetupEquippedUmamiTech; each change copies the pick
    /// to the current save and reapplies both slots.
    /// </summary>
    [BoxGroup("Inventory Data"), Dropdown("GetUmamiAttackNames"), OnValueChanged("InspectorChangeSlot0")]
    public string equippedUmamiAttackA;

    [BoxGroup("Inventory Data"), Dropdown("GetUmamiAttackNames"), OnValueChanged("InspectorChangeSlot1")]
    public string equippedUmamiAttackB;
    
    /// <summary>
    /// Three stowaway names; entry 0 alone sets the active passenger, and
    /// AddNewSectionFromMasterList fills empty entries.
    /// </summary>
    [BoxGroup("Equipped")]
    public string[] equippedStowaways = new string[3];

    public static string EmptyStowawayName = "Empty Stowaway";
    public static string EmptyTechniqueName = "Empty Technique";

    /// <summary>
    /// Whorl cost table, created lazily by each method that reads it and indexed by currentLevel,
    /// so only levels 0 to 6 are valid.
    /// </summary>
    public static int[] fibArray = null;

    /// <summary>
    /// Backed by a static in RandomItemScrambler, so every InventoryData asset sees the same level;
    /// OnEnable resets it to 0.
    /// </summary>
    public int currentLevel
    {
        get
        {
            return RandomItemScrambler.currentLevel;
        }
    }

    /// <summary>
    /// Needs umamiAttacks to exist, as it does after Init; each name is read from the item resolved
    /// for the slot.
    /// </summary>
    public string[] GetUmamiAttackNames()
    {
        List<string> names = new List<string>();

        foreach (var item in umamiAttacks)
        {
            names.Add(item.LookupItem().displayName);
        }

        return names.ToArray();
    }

    /// <summary>
    /// Costumes flagged onlyUnlockedAfterBeatingGame are listed only once the save's
    /// beenWarnedAboutHardMode value is above 0; items in the list that are not costumes are always
    /// listed.
    /// </summary>
    public string[] GetCostumeNames()
    {
        List<string> names = new List<string>();

        foreach (var item in costumes)
        {
            CollectableItemData item2 = item.LookupItem();

            if (item2 is CostumeCollectable c)
            {
                if (!c.costumeData.onlyUnlockedAfterBeatingGame || CrabFile.current.GetInt("beenWarnedAboutHardMode") > 0)
                {
                    names.Add(item2.displayName);
                }
            }
            else
            {
                names.Add(item2.displayName);
            }

        }

        return names.ToArray();
    }

    /// <summary>
    /// Writes to CrabFile.current's inventory, which may be a different asset from the one being
    /// edited, and then saves the game.
    /// </summary>
    public void Inspector_ChangeCostume()
    {
        CrabFile.current.inventoryData.equippedCostume = equippedCostume;
        SaveDataMgr.SaveGameData();
    }
    /// <summary>
    /// The pick is copied to the current save, then SetupEquippedUmamiTech resolves this asset's
    /// own A and B names into the save's two umami slots.
    /// </summary>
    public void InspectorChangeSlot0()
    {
        CrabFile.current.inventoryData.equippedUmamiAttackA = equippedUmamiAttackA;
        SetupEquippedUmamiTech();
    }
    public void InspectorChangeSlot1()
    {
        CrabFile.current.inventoryData.equippedUmamiAttackB = equippedUmamiAttackB;
        SetupEquippedUmamiTech();
    }
    
    /// <summary>
    /// slot must be within equippedStowaways, 0 to 2 for the default array; the result is null when
    /// the name has no master item or the item is not a stowaway.
    /// </summary>
    public static StowawayCollectable LookupEquippedStowaway(int slot)
    {
        return LookupItem(CrabFile.current.inventoryData.equippedStowaways[slot]) as StowawayCollectable;
    }
    
    /// <summary>
    /// Category lists are created empty before the master-list rebuild so it and the importers have
    /// lists to fill; the save manager is notified only after the inventory is complete.
    /// </summary>
    [Button]
    public void Init() // called when there isnt a saved inv for the player
    {
        statItems = new List<InventorySlot>();
        umamiAttacks = new List<InventorySlot>();
        passengers = new List<InventorySlot>();
        junk = new List<InventorySlot>();
        costumes = new List<InventorySlot>();
        shellHistory = new List<InventorySlot>();
        moonsnailHistory = new List<InventorySlot>();
        CreateNewFromMasterlist();
        hitMaxStowawayItems = false;
        
        SaveDataMgr.NotifyLoaded(CrabFile.current);
    }

    /// <summary>
    /// Runs when Unity enables the asset: orders slots by master-list position, flags held items as
    /// acquired and resets the shared level to 0.
    /// </summary>
    public void OnEnable()
    {
        SortInv();
        CheckHasAcquired();


        RandomItemScrambler.currentLevel = 0;
    }

    /// <summary>
    /// Only ever sets the flag; a slot that later drops back to 0 keeps hasBeenAcquired true.
    /// </summary>
    [Button]
    public void CheckHasAcquired()
    {
        for (var i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].amount > 0 && !inventory[i].hasBeenAcquired)
            {
                inventory[i].hasBeenAcquired = true;
            }
        }
    }

    // Update passenger slot based on equippedStowaways[0]
    // ie what should be in the passenger slot
    public void SetupActivePassenger()
    {
        // An empty or unknown name in entry 0 leaves curTraveller null, and the block below is
        // skipped.
        string travelerSlotName = equippedStowaways[0];
        InventorySlot newTravellerSlot = GetInventorySlotByName(passengers, travelerSlotName);
        PassengerManager.instance.curTraveller = newTravellerSlot?.LookupItem() as StowawayCollectable;

        if (PassengerManager.instance.curTraveller != null)
        {
            // The first time a stowaway becomes active, the pickup sound and its optional popup
            // play; setting hasBeenAcquired afterwards makes later calls skip this block.
            if (newTravellerSlot.hasBeenAcquired == false)
            {
                AudioManager.PlayOneShot(GlobalSettings.settings.pickupSFX.Path, PassengerManager.instance.transform.position);

                POPUPCollectableData popupData = PassengerManager.instance.curTraveller.popupCollectableData;

                if (popupData != null)
                {
                    GameObject p = Instantiate(GlobalSettings.settings.popupPrefab);

                    var text = p.GetComponentInChildren<TMP_Text>();

                    text.text = $"{"POPUP_SKILL_TREE_NEW".Localized()} {GemLocalization.GetAndReplace(popupData.friendlyName)}";

                    text.color = GlobalSettings.settings.skillAttackColor;

                    // The popup's open and close conditions and whether the player can act during
                    // it come from the stowaway's popup data.
                    p.GetComponent<PopUpCondition>().blockToOpenCondition = popupData.blockPopupCutscene;
                    p.GetComponent<PopUpCondition>().blockToClose = popupData.blockCloseCondition;
                    p.GetComponent<PopUpCondition>().playerCanInteractDuringPopup = popupData.playerCanInteractDuringPopup;
                    p.GetComponent<PopUpCondition>().ignoreNotebook = true;
                }

                newTravellerSlot.hasBeenAcquired = true;
            }
        }

        // The traveller object is applied only while a LevelManager exists; outside a level
        // curTraveller is still updated.
        if (LevelManager.instance)
        {
            PassengerManager.instance.DoTravellerFromInventory();
        }
    }

    /// <summary>
    /// Both slot names are blanked first, so a name that no longer resolves to an
    /// AdaptationCollectable in umamiAttacks ends up empty instead of keeping the old technique; a
    /// matching slot is used whatever its amount.
    /// </summary>
    [Button]
    public void SetupEquippedUmamiTech()
    {
        Debug.Log("SetupEquippedUmamiTech");
        UnlockableData.UmamiSlot slot0 = CrabFile.current.unlocks.umamiSlots[0];
        slot0.name = "";

        UnlockableData.UmamiSlot slot1 = CrabFile.current.unlocks.umamiSlots[1];
        slot1.name = "";

        InventorySlot newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackA);
        var newSlotAssetA = newInvSlot?.LookupItem() as AdaptationCollectable;
        slot0.name = newSlotAssetA != null ? newSlotAssetA.displayName : "";

        newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackB);
        var newSlotAsset = newInvSlot?.LookupItem() as AdaptationCollectable;
        slot1.name = newSlotAsset != null ? newSlotAsset.displayName : "";
    }


    /// <summary>
    /// LoadSections runs first, then the starting shell slot is checked against ShellCollectable,
    /// the equipped costume and technique names reset to fixed defaults, and each active
    /// StartingInventoryImporter in the loaded scenes pulls its items into this asset.
    /// </summary>
    [Button("New Inventory From MasterList. This Is Destructive")]
    public void CreateNewFromMasterlist()
    {
        LoadSections();

        RegenerateInventorySlot(startingShell, typeof(ShellCollectable));

        equippedCostume = "Expedition Best";
        equippedUmamiAttackA = "Miniwatt";
        equippedUmamiAttackB = "Rock Tap";

        foreach (var importer in GameObject.FindObjectsOfType<StartingInventoryImporter>())
        {
            if (importer != null)
                importer.Pull(this);
        }
    }

    /// <summary>
    /// Removes the inventory slots that dont exist in the masterList
    /// </summary>
    public void CullOldItems()
    {
        // Each category list and then the flat inventory are filtered on their own, dropping slots
        // whose name equals no master display name; LoadMaster needs a master list asset to be
        // loaded.
        InventoryMasterList masterList = InventoryMasterList.LoadMaster();
        CleanSection(skills, masterList);
        CleanSection(keys, masterList);
        CleanSection(umamiAttacks, masterList);
        CleanSection(passengers, masterList);
        CleanSection(junk, masterList);
        CleanSection(upgrades, masterList);
        CleanSection(userMessages, masterList);
        CleanSection(statItems, masterList);
        CleanSection(shellHistory, masterList);
        CleanSection(costumes, masterList);
        CleanSection(moonsnailHistory, masterList);
        CleanSection(inventory, masterList);
    }

    // remove old item after merging
    public void DeleteDuplicates()
    {
        // Compares every pair; for slots A, B and C of one item, A is marked against B, B against
        // C, and C is skipped because A and B are already marked, so the last slot of each group
        // survives. Removal waits until the scan ends, because changing the list while its
        // enumerator runs throws.
        List<InventorySlot> slotsToRemove = new List<InventorySlot>();

        // then sort so theres only one of each item
        var masterListIter = inventory.GetEnumerator();
        while (masterListIter.MoveNext())
        {
            var item = masterListIter.Current;

            foreach (InventorySlot masterItem in inventory)
            {
                if (masterItem.item == item.item && masterItem != item && !slotsToRemove.Contains(masterItem) && !slotsToRemove.Contains(item))
                {
                    Debug.Log("Deleted: " + item.item.displayName + ": " + item.amount);
                    slotsToRemove.Add(item);
                }
            }
        }
        
        // Each marked slot leaves inventory and then the first category list that holds it.
        for (var i = 0; i < slotsToRemove.Count; i++)
        {
            var invSlot = slotsToRemove[i];
            inventory.Remove(invSlot);
            RemoveFromList(invSlot);
        }
    }

    /// <summary>
    /// Stops at the first list that held the slot, so a slot present in two categories keeps its
    /// second entry.
    /// </summary>
    public void RemoveFromList(InventorySlot old)
    {
        if (skills.Remove(old))
            return;
        if (keys.Remove(old))
            return;
        if (umamiAttacks.Remove(old))
            return;
        if (passengers.Remove(old))
            return;
        if (junk.Remove(old))
            return;
        if (upgrades.Remove(old))
            return;
        if (userMessages.Remove(old))
            return;
        if (statItems.Remove(old))
            return;
        if (shellHistory.Remove(old))
            return;
        if (costumes.Remove(old))
            return;
        if (moonsnailHistory.Remove(old))
            return;
    }

    // add any new items
    [Button("Clean Inv - Init Does This")]
    public void CleanInventory(bool forceClean = false)
    {
        // Outside the editor only a forced call gets past here, and forcing also skips adding new
        // master items below.
        if (Application.isEditor == false && forceClean == false)
            return;
        
        DeleteDuplicates();
        CullOldItems();

        // Only an unforced call appends master items that have no slot yet, one section at a time.
        if (forceClean == false)
        {
            InventoryMasterList masterList = InventoryMasterList.LoadMaster();
            AddNewSectionFromMasterList(masterList, typeof(CostumeCollectable), costumes);
            AddNewSectionFromMasterList(masterList, typeof(StowawayCollectable), passengers);
            AddNewSectionFromMasterList(masterList, typeof(AdaptationCollectable), umamiAttacks);
            AddNewSectionFromMasterList(masterList, typeof(JunkCollectable), junk);
            AddNewSectionFromMasterList(masterList, typeof(ShellCollectable), shellHistory);
            AddNewSectionFromMasterList(masterList, typeof(MoonsnailCollectable), moonsnailHistory);
        }
        
        SortInv();

        // With these tiers at 0, AlignInventoryToStats either copies the Player levels back into
        // them or, when listenToStatUpgradesOnValueChanged is set and a level is above 1, lowers
        // that Player level to 1; barbedHookCarryTier is not reset.
        stats.hpTier = 0;
        stats.forkTier = 0;
        stats.HeartkelpTier = 0;
        stats.HeartkelpCapTier = 0;
        stats.umamiCapTier = 0;
        AlignInventoryToStats();
        
        if (Application.isEditor || forceClean == true)
            hitMaxStowawayItems = false;
    }

    private void AddNewSectionFromMasterList(InventoryMasterList list, Type section, List<InventorySlot> slotList)
    {
        // The shuffled common and uncommon stowaway order is built once and reused, and the cursor
        // wraps to 0 only here, before the loop.
        if (commonOrder == null || commonOrder.Count == 0)
        {
            commonOrder = GetShuffledCommonUncommonStowaways();
        }
        if (passengerIteratorat >= commonOrder.Count)
        {
            passengerIteratorat = 0;
        }
        
        var iter = list._inventoryList.GetEnumerator();
        while (iter.MoveNext())
        {
            var item = iter.Current;
            // The type must match exactly, so subclasses of the section type are not added to it.
            if (item.GetType() != section)
                continue;
            
            // Items that already have a slot are skipped, so repeated calls add only new master
            // entries.
            if (inventory.Find(x => x.item == item) != null)
                continue;

            InventorySlot slot = new InventorySlot();
            slot.item = item;
            
            inventory.Add(slot);

            // Assign equipped passengers - since we don't know inventory, we are looking at masterlist
            if (item.GetType() == typeof(StowawayCollectable))
            {
                StowawayCollectable stowaway = item as StowawayCollectable;
                
                // Common and Uncommon stowaways take their slot name from the shuffled order, so a
                // slot can carry another stowaway's name; each one moves the cursor on by one.
                if (stowaway != null && (stowaway.rarity == CollectableItemData.Rarity.Common || stowaway.rarity == CollectableItemData.Rarity.Uncommon))
                {
                    slot.name = commonOrder[passengerIteratorat].displayName;

                    // Entries naming this item are renamed to the shuffled name, and every empty
                    // entry gets that same name, so with all three empty the first common stowaway
                    // fills all three.
                    for (int pI = 0; pI < equippedStowaways.Length; ++pI)
                    {
                        if (item.displayName == equippedStowaways[pI])
                        {
                            equippedStowaways[pI] = slot.name;
                        }
                        else if (equippedStowaways[pI] == "" || equippedStowaways[pI] == null)
                        {
                            equippedStowaways[pI] = commonOrder[passengerIteratorat].displayName;
                        }
                    }
                    
                    ++passengerIteratorat;
                }
                else
                {
                    slot.name = item.displayName;
                }
            }
            else
            {
                slot.name = item.displayName;
            }

            // Starting amount: max 0 gives 0, max -1 carries -1 over, and otherwise stowaways
            // start at 1 and other items at 0.
            if (item.max == 0)
            {
                slot.amount = 0;
            }
            else if (item.max == -1)
            {
                slot.amount = -1;
            }
            else
            {
                slot.amount = item.GetType() == typeof(StowawayCollectable) ? 1 : 0;
            }

            slot.hasBeenAcquired = false;
            slotList.Add(slot);
        }
    }


    /// <summary>
    /// Regenerate a slot if the type is incorrect
    /// </summary>
    private void RegenerateInventorySlot(InventorySlot iis, Type itemType)
    {
        // Acts only when the slot's item is not of itemType. It then looks for master items of
        // that type whose asset name, not displayName, equals the current item's, resets the
        // amount by the same max rule as AddNewSectionFromMasterList and swaps the cached item.
        // The last match wins, and with no match the slot is unchanged.
        InventoryMasterList list = InventoryMasterList.LoadMaster();

        if (iis.LookupItem().GetType() != itemType)
        {
            
            var iter = list._inventoryList.GetEnumerator();
            while (iter.MoveNext())
            {
                var item = iter.Current;
                if (item.GetType() != itemType)
                    continue;

                if (iis.itemData.name != item.name)
                    continue;

                if (item.max == 0)
                {
                    iis.amount = 0;
                }
                else if (item.max == -1)
                {
                    iis.amount = -1;
                }
                else
                {
                    iis.amount = item.GetType() == typeof(StowawayCollectable) ? 1 : 0;
                }

                iis.itemData = item;
            }
        }
    }


    /// <summary>
    /// Keeps a slot if its name equals any master display name; the rest are collected and removed
    /// after the scan, since changing slots while its enumerator runs would throw.
    /// </summary>
    private void CleanSection(List<InventorySlot> slots, InventoryMasterList list)
    {
        List<InventorySlot> slotsToRemove = new List<InventorySlot>();
        var iter = slots.GetEnumerator();
        while (iter.MoveNext())
        {
            var item = iter.Current;

            bool isContained = false;
            var iter2 = list._inventoryList.GetEnumerator();
            while (iter2.MoveNext())
            {
                var item2 = iter2.Current;

                if (item.name == item2.displayName)
                {
                    isContained = true;
                }
            }

            if (isContained == false)
            {
                Debug.Log("DeletedFromSection: " + item.name + ": " + item.amount);
                slotsToRemove.Add(item);
            }
        }

        for (var i = 0; i < slotsToRemove.Count; i++)
        {
            var invSlot = slotsToRemove[i];
            slots.Remove(invSlot);
        }
    }

    /// <summary>
    /// Returns a separate list with one slot per master item and leaves inventory untouched.
    /// Stowaways start at 1 and all others at 0, with no max rule; common and uncommon stowaways
    /// take names from commonOrder, which must already hold enough entries because the cursor
    /// restarts at 0.
    /// </summary>
    public List<InventorySlot> GenerateNewInv()
    {
        InventoryMasterList list = InventoryMasterList.LoadMaster();

        List<InventorySlot> newInv = new List<InventorySlot>();
        passengerIteratorat = 0;
        var iter = list._inventoryList.GetEnumerator();
        while (iter.MoveNext())
        {
            var item = iter.Current;
            InventorySlot slot = new InventorySlot();

            // Assign equipped passengers - since we don't know inventory, we are looking at masterlist
            if (item.GetType() == typeof(StowawayCollectable))
            {
                StowawayCollectable stowaway = item as StowawayCollectable;
                if (stowaway != null &&
                    (stowaway.rarity == CollectableItemData.Rarity.Common ||
                     stowaway.rarity == CollectableItemData.Rarity.Uncommon))
                {
                    slot.name = commonOrder[passengerIteratorat].displayName;
                    ++passengerIteratorat;
                }
                else
                {
                    slot.name = item.displayName;
                }
            }
            else
            {
                slot.name = item.displayName;
            }

            slot.amount = item.GetType() == typeof(StowawayCollectable) ? 1 : 0;

            newInv.Add(slot);
        }

        return newInv;
    }

    /// <summary>
    /// Linear search by slot name that returns the first match or null; for shuffled stowaways the
    /// slot name can differ from the item's own name.
    /// </summary>
    public InventorySlot this[string id]
    {
        get
        {
            foreach (InventorySlot s in inventory)
                if (s.name == id)
                    return s;

            return null;
        }
    }

    /// <summary>
    /// Compares slot names with the item's displayName, so id must not be null.
    /// </summary>
    public InventorySlot this[CollectableItemData id]
    {
        get
        {
            foreach (InventorySlot s in inventory)
                if (s.name == id.displayName)
                    return s;

            return null;
        }
    }

    /// <summary>
    /// A found slot is passed to the string overload, which clamps the amount and runs
    /// OnInventoryUpdated; with no slot, one is appended straight to inventory, in no category and
    /// without that refresh.
    /// </summary>
    public void AdjustAmount(CollectableItemData id, int amount)
    {
        InventorySlot slot = this[id];

        if (slot != null)
        {
            AdjustAmount(slot.name, amount);
        }
        else
        {
            // Reads as (amount > 0 && max == -1) || amount > max: with max 3, adding 5 makes a
            // slot of 3 and adding 2 a slot of 2; with max -1 any positive amount makes a slot of
            // -1, and zero or less adds nothing.
            if (amount > 0 && id.max == -1 || amount > id.max)
            {
                slot = new InventorySlot();
                slot.name = id.displayName;
                slot.amount = id.max;
                inventory.Add(slot);
            }
            else if (amount > 0)
            {
                slot = new InventorySlot();
                slot.name = id.displayName;
                slot.amount = amount;
                inventory.Add(slot);
            }

            // Runs on this path whether or not a slot was created.
            TryShowStopper(id);
        }
    }

    /// <summary>
    /// The id must be a master displayName; otherwise only a log line is written and nothing
    /// changes.
    /// </summary>
    public void AdjustAmount(string id, int amount)
    {
        InventorySlot slot = this[id];
        var itemData = masterList.Find(x => x.displayName == id);

        if (itemData != null)
        {
            if (slot == null)
            {
                // Falls back to matching the slot item's display name; if that also fails, a new
                // slot named id goes into inventory only.
                var slotData = inventory.Find(x => x.item.displayName == id);

                if (slotData == null)
                {
                    slotData = new InventorySlot();
                    slotData.name = id;
                    inventory.Add(slotData);
                }

                slotData.item = itemData;

                // Clamped to 0..max, so 0 + 5 with max 3 gives 3 and 2 - 4 gives 0; the popup
                // check runs only for gains.
                slotData.amount = Mathf.Clamp(slotData.amount + amount, 0, itemData.max);

                if (amount > 0)
                    TryShowStopper(itemData);
            }
            else
            {
                // For a slot found by name, gains, including 0, are capped at max (2 + 4 with max
                // 3 gives 3) and run the popup check, while losses have no floor (2 - 5 gives -3).
                if (amount >= 0)
                {
                    slot.amount = Mathf.Min(slot.amount + amount, itemData.max);
                    TryShowStopper(itemData);
                }
                else
                {
                    slot.amount = slot.amount + amount;
                }
            }
            // Each change to a known item ends with the full refresh, which also notifies the save
            // manager.
            OnInventoryUpdated(id, amount);
        }
        else
        {
            Debug.Log("FUCK! Contact Bluefin Works Developers. Tried To Find: " + id + " but it does not exist on the master list. It might exist on the inventory but this is a more catastrophic error");
        }
    }


    /// <summary>
    /// Only Never suppresses the popup; FirstTimeOnly and Always both show it on each call here.
    /// </summary>
    public void TryShowStopper(CollectableItemData data)
    {
        if (data.showStopperType != CollectableItemData.ShowStopperType.Never)
        {
            GameObject p = Instantiate(GlobalSettings.settings.popupPrefab);
            var text = p.GetComponentInChildren<TMP_Text>();
            text.text = $"{"POPUP_SKILL_TREE_NEW".Localized()} {data.displayName.Localized()}";
            text.color = GlobalSettings.settings.notableObjColor;

            p.GetComponentInChildren<PopUpCondition>().playerCanInteractDuringPopup = true;

            AudioManager.PlayOneShot(GlobalSettings.settings.pickupSFX.Path);
        }
    }

    /// <summary>
    /// Writes the value as given, with no clamp and no refresh; an unknown id is ignored.
    /// </summary>
    public void SetAmount(string id, int amount)
    {
        InventorySlot slot = this[id];

        if (slot != null)
        {
            slot.amount = amount;
        }
    }

    /// <summary>
    /// -1 means no slot, the same value a slot holding -1 returns, so the result alone cannot tell
    /// the two apart.
    /// </summary>
    public int GetAmount(CollectableItemData id)
    {
        var slot = this[id];

        if (slot == null)
        {
            return -1;
        }

        return slot.amount;
    }

    public int GetAmount(string id)
    {
        var slot = this[id];

        if (slot == null)
        {
            return -1;
        }

        return slot.amount;
    }


    public void OnInventoryUpdated()
    {
        OnInventoryUpdated(null, -1);
    }

    /// <summary>
    /// Order: sort, reapply the passenger, reapply the techniques, sync stats with Player, then
    /// notify the save manager; item and amount are not read here.
    /// </summary>
    public void OnInventoryUpdated(string item, int amount)
    {
        SortInv();
        SetupActivePassenger();
        SetupEquippedUmamiTech();

        AlignInventoryToStats();
        SaveDataMgr.NotifyLoaded(CrabFile.current);
    }

    /// <summary>
    /// The unlock's enum name is the localization key, and the popup gets a freshly built default
    /// open condition.
    /// </summary>
    public void TryFirstPickupPopup(SkillWorldUnlocks itemUnlock)
    {
        GameObject p = Instantiate(GlobalSettings.settings.popupPrefab);

        var text = p.GetComponentInChildren<TMP_Text>();

        text.text = $"{"POPUP_SKILL_TREE_NEW".Localized()} {itemUnlock.ToString().Localized()}";

        text.color = GlobalSettings.settings.skillAttackColor;

        p.GetComponent<PopUpCondition>().blockToOpenCondition = new POPUPCollectableData.PopupCondition();
    }

    /// <summary>
    /// Orders inventory, and junk once built, by master-list position; names missing from the
    /// master list get -1 and go first, and the comparer returns 0 only when both slots are null.
    /// </summary>
    public void SortInv()
    {
        inventory.Sort(delegate(InventorySlot x, InventorySlot y)
        {
            if (x == null && y == null)
                return 0;
            if (GetIndex(x.name) < GetIndex(y.name))
                return -1;
            return 1;
        });

        junk?.Sort(delegate(InventorySlot x, InventorySlot y)
        {
            if (x == null && y == null)
                return 0;
            if (GetIndex(x.name) < GetIndex(y.name))
                return -1;
            return 1;
        });
    }

    /// <summary>
    /// Position of the named item in the master list, or -1 when the name is unknown.
    /// </summary>
    public static int GetIndex(string itemName)
    {
        CollectableItemData item = LookupItem(itemName);

        if (item == null)
            return -1;

        return InventoryMasterList.staticList.IndexOf(item);
    }
    /// <summary>
    /// Reloads the master list from JSON on every call, then returns the first item whose
    /// displayName equals itemName, or null; GetIndex and each slot's first LookupItem pay for that
    /// reload.
    /// </summary>
    public static CollectableItemData LookupItem(string itemName)
    {
        InventoryMasterList.PopulateList();
        var iter = InventoryMasterList.staticList.GetEnumerator();

        while (iter.MoveNext())
        {
            var item = iter.Current;

            if (itemName == item.displayName)
            {
                return item;
            }
        }

        return null;
    }
    
    
    // -----------------------------------------------------------
    // ---------------------- CHEAT FUNCTIONS ---------------------
    // -----------------------------------------------------------
    #region CheatShit
    //~~~~~~~~~~~~~~ Inventory ~~~~~~~~~~~~~~
    [Button]
    public void MaxInv()
    {
        // Raises each slot to at least its item's max; higher amounts stay, and with max -1
        // amounts of -1 or more are left as they are.
        inventory.ForEach(s => { s.amount = Mathf.Max(s.amount, s.LookupItem().max); });

        SetupEquippedUmamiTech();
    }

    [Button]
    public void MaxStowaways()
    {
        passengers.ForEach(s => { s.amount = 1; });

        SetupEquippedUmamiTech();
    }

    public void MaxCostumes()
    {
        costumes.ForEach(s => { s.amount = 1; });

        SetupEquippedUmamiTech();
    }

    /// <summary>
    /// Counts shell slots with a positive amount whose rarity is not None; slots at -1 are not
    /// counted.
    /// </summary>
    public int GetNumberOfInsuredShells()
    {
        int inStorage = 0;
        shellHistory.ForEach(c =>
        {
            ShellCollectable item = c.LookupItem() as ShellCollectable;
            
            if (item != null && c.amount > 0 && item.rarity != CollectableItemData.Rarity.None)
            {
                ++inStorage;
            }
        });
        
        return inStorage;
    }
     
    /// <summary>
    /// Same filter, except amount 0 also counts; slots at -1 are still left out.
    /// </summary>
    public int GetTotalNumberOfInsurableShells()
    {
        int inStorage = 0;
        shellHistory.ForEach(c =>
        {
            ShellCollectable item = c.LookupItem() as ShellCollectable;
            
            if (item != null && c.amount >= 0 && item.rarity != CollectableItemData.Rarity.None)
            {
                ++inStorage;
            }
        });
        
        return inStorage;
    }
    
    public int GetNumberOfUnlockedAdaptations()
    {
        int inStorage = 0;

        umamiAttacks.ForEach(c =>
        {
            AdaptationCollectable item = c.LookupItem() as AdaptationCollectable;
            
            if (item != null && c.amount > 0)
            {
                ++inStorage;
            }
        });

        return inStorage;
    }

    public int GetTotalAdaptationCount
    {
        get
        {
            // This must be based off of what is currently in the list, not the master list because at some point this may not align
            return umamiAttacks.Count;
        }
    }

    /// <summary>
    /// Uses the same filter as GetTotalNumberOfInsurableShells, so the two return the same count.
    /// </summary>
    public int GetDiscoveredShellCount()
    {
        int total = 0;
        shellHistory.ForEach(c =>
        {
            ShellCollectable item = c.LookupItem() as ShellCollectable;
            
            if (item != null && c.amount >= 0 && item.rarity != CollectableItemData.Rarity.None)
            {
                ++total;
            }
        });

        return total;
    }

    /// <summary>
    /// Ignores amount and counts every shell slot whose rarity is not None.
    /// </summary>
    public int GetTotalShellCount
    {
        get
        {
            // This must be based off of what is currently in the list, not the master list because at some point this may not align
            int total = 0;
            shellHistory.ForEach(c =>
            {
                ShellCollectable item = c.LookupItem() as ShellCollectable;
                
                if (item != null && item.rarity != CollectableItemData.Rarity.None)
                {
                    ++total;
                }
            });

            return total;
        }
    }

    [Button]
    public void DiscoverAllShells()
    {
        shellHistory.ForEach(c =>
        {
            c.hasBeenAcquired = true;
        });
    }

    [Button]
    public void InsureAllShells()
    {
        // Each InsureShell(false) sets that slot to -1, records it as the selected insured shell
        // and equips it, so after the loop the last shell in shellHistory is the equipped and
        // selected one.
        shellHistory.ForEach(c =>
        {
            ShellCollectable item = c.LookupItem() as ShellCollectable;
            
            if (item != null)
            {
                item.InsureShell(false);
            }
        });
    }

    [Button]
    public void MaxUmamiTechniques()
    {
        // The first two learned techniques in list order fill dropdown 1 with slot A and dropdown
        // 2 with slot B; with fewer learned, the other slot keeps its name.
        List<InventorySlot> learned = umamiAttacks.FindAll(x => x.amount > 0);
        
        for (int i = 0; i < 2 && i < learned.Count; i++)
        {
            var dropdown = uiPanel.customisationOverlay.dropdowns[i + 1];
            
            if (i == 0)
            {
                dropdown.SelectDropOption(learned[i].name);
                equippedUmamiAttackA = learned[i].name;
            }
            else
            {
                dropdown.SelectDropOption(learned[i].name);
                equippedUmamiAttackB = learned[i].name;
            }
        }
        
        SetupEquippedUmamiTech();
    }

    [Button]
    public void UnlockAllMSS()
    {
        // Sets every technique to its max, then resolves both slot names as SetupEquippedUmamiTech
        // does, without blanking them first.
        var iter = umamiAttacks.GetEnumerator();

        while (iter.MoveNext())
        {
            iter.Current.amount = iter.Current.LookupItem().max;
        }

        InventorySlot newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackA);
        AdaptationCollectable newSlotAssetA = newInvSlot?.LookupItem() as AdaptationCollectable;
        UnlockableData.UmamiSlot slot0 = CrabFile.current.unlocks.umamiSlots[0];
        slot0.name = newSlotAssetA != null ? newSlotAssetA.displayName : "";

        newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackB);
        AdaptationCollectable newSlotAsset = newInvSlot?.LookupItem() as AdaptationCollectable;
        UnlockableData.UmamiSlot slot1 = CrabFile.current.unlocks.umamiSlots[1];
        slot1.name = newSlotAsset != null ? newSlotAsset.displayName : "";
    }

    [Button("UnlearnAllMSS")]
    public void LockAllMSS()
    {
        // Zeroes every technique; the names are then resolved again, and since that ignores
        // amounts the equipped techniques stay named in both slots.
        var iter = umamiAttacks.GetEnumerator();

        while (iter.MoveNext())
        {
            iter.Current.amount = 0;
        }

        Debug.Log("GO_DISABLE: " + umamiAttacks.Count);

        InventorySlot newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackA);
        AdaptationCollectable newSlotAssetA = newInvSlot?.LookupItem() as AdaptationCollectable;
        UnlockableData.UmamiSlot slot0 = CrabFile.current.unlocks.umamiSlots[0];
        slot0.name = newSlotAssetA != null ? newSlotAssetA.displayName : "";

        newInvSlot = GetInventorySlotByName(umamiAttacks, equippedUmamiAttackB);
        AdaptationCollectable newSlotAsset = newInvSlot?.LookupItem() as AdaptationCollectable;
        UnlockableData.UmamiSlot slot1 = CrabFile.current.unlocks.umamiSlots[1];
        slot1.name = newSlotAsset != null ? newSlotAsset.displayName : "";

        Debug.Log("GO_DISABLE:1 " + umamiAttacks.Count);
    }
    
    /// <summary>
    /// Any nonzero amount counts, so a slot at -1 reports the item as held.
    /// </summary>
    public bool HasItem(string item)
    {
        InventorySlot slot = this[item];
        
        if(slot == null || slot.amount == 0)
        {
            return false;
        }
        
        return true;
    }

    public bool HasItem(CollectableItemData item)
    {
        return HasItem(item.displayName);
    }

    #endregion


    /// <summary>
    /// Cost at the current level: level 0 gives 50 and level 3 gives 200; a level past 6 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int CurrentRequiredWhorls()
    {
        fibArray ??= new[] { 50, 75, 125, 200, 325, 525, 800 };     // Player HP bonus unlockable by spending whorls

        return fibArray[currentLevel];
    }

    /// <summary>
    /// Cost one level down: level 3 gives 125, while level 0 indexes -1 and throws.
    /// </summary>
    public int PreviousRequiredWhorls()
    {
        fibArray ??= new[] { 50, 75, 125, 200, 325, 525, 800 };

        return fibArray[currentLevel - 1];
    }

    /// <summary>
    /// Aligns the Stats' values to the correct counts of relevant Inventory items.
    /// Runs on valueChanged of StatUpgrades and Inventory.
    /// </summary>
    [Button]
    public void AlignInventoryToStats() {
        // Player.instance must exist. For each stat, a Player level above the stored tier is
        // lowered to the tier when listenToStatUpgradesOnValueChanged is set, and otherwise the
        // tier is overwritten from the Player, so this can pull Player levels down but never up.
        // Each upgrade slot then holds tier - 1, clamped between 0 and the item's max.
        Player pc = Player.instance;

        // HP bonus & player health
        if (pc.currentHealthLevel > Mathf.Max(stats.hpTier, 1) && listenToStatUpgradesOnValueChanged) {
            // Kludge (avoids doing anything on awake)
            pc.currentHealthLevel = Mathf.Max(stats.hpTier, 1);
        } else {
            // Floored at 1, so a health level of 0 stores hpTier 1; with hpTier 4 and a max of 5
            // the slot below holds 3.
            stats.hpTier = Mathf.Max(pc.currentHealthLevel, 1);
        }
        if (healthUpgrades != null) {
            healthUpgrades.amount = Mathf.Clamp(stats.hpTier - 1, 0, healthUpgrades.LookupItem().max);
            whorlsSlot.amount = 0;
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max HP Boost' in Save_Inventory is null. Player HP max level adjustment has not been made.");
        }
        if (whorlsSlot != null) {
            fibArray ??= new[] { 50, 75, 125, 200, 325, 525, 800 };
            int newWhorlCount = 0;
            // The whorls slot holds the sum of fibArray[0..currentLevel]: level 2 gives 50 + 75 +
            // 125 = 250, level 0 gives 50.
            int i = currentLevel;
            while (i >= 0) {
                newWhorlCount += fibArray[i];
                i -= 1;
            }
            whorlsSlot.amount = newWhorlCount;
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Whorls' in Save_Inventory is null. Player HP max level adjustment has not been made.");
        }

        // Fork bonus
        if (Mathf.Max(pc.forkLevel, 1) > Mathf.Max(stats.forkTier, 1) && listenToStatUpgradesOnValueChanged) {
            pc.forkLevel = Mathf.Max(stats.forkTier, 1);
        } else {
            stats.forkTier = Mathf.Max(pc.forkLevel, 1);
        }
        if (forkUpgrades != null) {
            forkUpgrades.amount = Mathf.Clamp(stats.forkTier - 1, 0, forkUpgrades.LookupItem().max);
            pc.SetupForks();
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Fork' in Save_Inventory is null. Fork number adjustment has not been made.");
        }

        // Heartkelp bonus
        if (pc.heartkelpUnlocked > stats.HeartkelpTier && listenToStatUpgradesOnValueChanged) {
            pc.heartkelpUnlocked = stats.HeartkelpTier;
        } else {
            stats.HeartkelpTier = pc.heartkelpUnlocked;
        }
        // Only tiers 0 and 1 touch the two heartkelp slots: tier 0 empties both if the Do slot
        // holds any, and tier 1 sets each present slot to 1 if the Do slot is missing or empty;
        // any other state leaves them alone.
        if (stats.HeartkelpTier == 0 && heartkelpDoSlot != null && heartkelpDoSlot.amount != 0) {
            heartkelpDoSlot.amount = 0;
            heartkelpSlot.amount = 0;
        } else if (stats.HeartkelpTier == 1 && (heartkelpDoSlot == null || heartkelpDoSlot.amount == 0)) {
            if (heartkelpDoSlot != null) {
                heartkelpDoSlot.amount = 1;
            }
            if (heartkelpSlot != null) {
                heartkelpSlot.amount = 1;
            }
        }

        // Heartkelp capacity bonus
        if (Mathf.Max(pc.heartkelpLevel, 1) > Mathf.Max(stats.HeartkelpCapTier, 1) && listenToStatUpgradesOnValueChanged) {
            pc.heartkelpLevel = Mathf.Max(stats.HeartkelpCapTier, 1);
        } else {
            stats.HeartkelpCapTier = Mathf.Max(pc.heartkelpLevel, 1);
        }
        if (heartkelpUpgrades != null) {
            heartkelpUpgrades.amount = Mathf.Clamp(stats.HeartkelpCapTier - 1, 0, heartkelpUpgrades.LookupItem().max);
            pc.SetHeartkelpMax();
        }
        else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max Heartkelp' in Save_Inventory is null. Max Heartkelp adjustment has not been made.");
        }

        // Umami Crystal Capacity bonus
        if (Mathf.Max(pc.umamiLevel, 1) > Mathf.Max(stats.umamiCapTier, 1) && listenToStatUpgradesOnValueChanged) {
            pc.umamiLevel = Mathf.Max(stats.umamiCapTier, 1);
        } else {
            stats.umamiCapTier = Mathf.Max(pc.umamiLevel, 1);
        }
        if (umamiUpgrades != null) {
            umamiUpgrades.amount = Mathf.Clamp(stats.umamiCapTier - 1, 0, umamiUpgrades.LookupItem().max);
            pc.SetUmamiMax();
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max Umami Crystal' in Save_Inventory is null. Max Umami Crystal adjustment has not been made.");
        }


        // Barbed Hook
        int bhCountInt = Mathf.RoundToInt(stats.barbedHookCarryTier * (7.0f/5.0f));
        // A carry tier maps to a hook level by times 7/5 rounded (tier 3 gives 4.2, so 4; tier 5
        // gives 7) and back by times 5/7 rounded up (level 4 gives 2.86, so 3), so these values
        // round-trip.
        if (Mathf.Max(pc.barbedHookLevel, 1) > Mathf.Max(bhCountInt, 1) && listenToStatUpgradesOnValueChanged) {
            pc.barbedHookLevel = Mathf.Max(bhCountInt, 1);
        } else {
            stats.barbedHookCarryTier = Mathf.CeilToInt(Mathf.Max(pc.barbedHookLevel, 1) * (5.0f / 7.0f));
        }
        if (barbedHookUpgrades != null) {
            barbedHookUpgrades.amount = Mathf.Clamp(bhCountInt - 1, 0, barbedHookUpgrades.LookupItem().max);
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Barbed Hook' in Save_Inventory is null. Barbed Hook number adjustment has not been made.");
        }
    }

    /// <summary>
    /// Returns the first technique whose AdaptationCollectable wraps the given base data, or null.
    /// </summary>
    public AdaptationCollectable GetAdaptation(Adaptation adaptation) {
        foreach (InventorySlot item in umamiAttacks) {
            if ((item.LookupItem() as AdaptationCollectable)?.baseData == adaptation) {
                return item.LookupItem() as AdaptationCollectable;
            }
        }
        return null;
    }

    /// <summary>
    /// Changes the Inventory to align to the values determined by passed stats and inventory data.
    /// Aside from alignInventoryToStats, this function should contain all the code relevant to changing anything on the inventory.
    /// </summary>
    [Button]
    public void AlignStatsToInventory() {
        // Pushes stored tiers into Player: the heartkelp slots and the heartkelp and umami
        // capacities follow the two-way rule of AlignInventoryToStats, while health, fork and
        // barbed hook levels are set from the tiers outright, floored at 1.
        if (stats.HeartkelpTier == 0 && heartkelpDoSlot != null && heartkelpDoSlot.amount != 0) {
            heartkelpDoSlot.amount = 0;
            heartkelpSlot.amount = 0;
        } else if (stats.HeartkelpTier == 1 && (heartkelpDoSlot == null || heartkelpDoSlot.amount == 0)) {
            if (heartkelpDoSlot != null) {
                heartkelpDoSlot.amount = 1;
            }
            if (heartkelpSlot != null) {
                heartkelpSlot.amount = 1;
            }
        }

        // Heartkelp capacity bonus
        if (Mathf.Max(Player.instance.heartkelpLevel, 1) > Mathf.Max(stats.HeartkelpCapTier, 1) && listenToStatUpgradesOnValueChanged) {
            Player.instance.heartkelpLevel = Mathf.Max(stats.HeartkelpCapTier, 1);
        } else {
            stats.HeartkelpCapTier = Mathf.Max(Player.instance.heartkelpLevel, 1);
        }
        if (heartkelpUpgrades != null) {
            heartkelpUpgrades.amount = Mathf.Clamp(stats.HeartkelpCapTier - 1, 0, heartkelpUpgrades.LookupItem().max);
            Player.instance.SetHeartkelpMax();
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max Heartkelp' in Save_Inventory is null. Max Heartkelp adjustment has not been made.");
        }

        // Umami Crystal Capacity bonus
        if (Mathf.Max(Player.instance.umamiLevel, 1) > Mathf.Max(stats.umamiCapTier, 1) && listenToStatUpgradesOnValueChanged) {
            Player.instance.umamiLevel = Mathf.Max(stats.umamiCapTier, 1);
        } else {
            stats.umamiCapTier = Mathf.Max(Player.instance.umamiLevel, 1);
        }
        if (umamiUpgrades != null) {
            umamiUpgrades.amount = Mathf.Clamp(stats.umamiCapTier - 1, 0, umamiUpgrades.LookupItem().max);
            Player.instance.SetUmamiMax();
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max Umami Crystal' in Save_Inventory is null. Max Umami Crystal adjustment has not been made.");
        }

        // HP bonus & player health
        int storedPlayerHealth = Player.instance.currentHealthLevel;
        // The old health level is read before this change so health can be rescaled at the end.
        Player.instance.currentHealthLevel = Mathf.Max(stats.hpTier, 1);
        if (healthUpgrades != null) {
            healthUpgrades.amount = Mathf.Clamp(stats.hpTier - 1, 0, healthUpgrades.LookupItem().max);
            whorlsSlot.amount = 0;
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Max HP Boost' in Save_Inventory is null. Player HP max level adjustment has not been made.");
        }
        if (whorlsSlot != null) {
            fibArray ??= new[] { 50, 75, 125, 200, 325, 525, 800 };
            int newWhorlCount = 0;
            int i = currentLevel;
            while (i >= 0) {
                newWhorlCount += fibArray[i];
                i -= 1;
            }
            whorlsSlot.amount = newWhorlCount;
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Whorls' in Save_Inventory is null. Player HP max level adjustment has not been made.");
        }

        // Fork bonus
        Player.instance.forkLevel = Mathf.Max(stats.forkTier, 1);
        if (forkUpgrades != null) {
            forkUpgrades.amount = Mathf.Clamp(stats.forkTier - 1, 0, forkUpgrades.LookupItem().max);
            Player.instance.SetupForks();
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Fork' in Save_Inventory is null. Fork number adjustment has not been made.");
        }


        // Barbed Hook
        int bhCountInt = Mathf.RoundToInt(stats.barbedHookCarryTier * (7.0f/5.0f));
        Player.instance.barbedHookLevel = Mathf.Max(bhCountInt, 1);
        if (barbedHookUpgrades != null) {
            barbedHookUpgrades.amount = Mathf.Clamp(bhCountInt - 1, 0, barbedHookUpgrades.LookupItem().max);
        } else {
            Debug.LogError("InventoryData.cs: UpgradesSlot 'Barbed Hook' in Save_Inventory is null. Barbed Hook number adjustment has not been made.");
        }

        Player.instance.SetHeartkelpMax();
        Player.instance.SetUmamiMax();

        // Scale is currentSegments over the old health level, or over 1 when that was 0, and is
        // multiplied by currentSegments again: 6 segments with an old level of 3 gives 2 × 6 = 12
        // passed to ModifyAllHealth.
        float scaleFactor = storedPlayerHealth == 0 ? Player.instance.currentSegments / 1f : (float)Player.instance.currentSegments / storedPlayerHealth;
        Player.instance.ModifyAllHealth((int)Mathf.Round(scaleFactor * Player.instance.currentSegments));
    }
    
    [Button]
    public void MaxStowawayTraining()
    {
        // Gives each of the five stowaway types 25 battles' worth of its per-battle training
        // amount.
        GlobalSettings game = GlobalSettings.settings;
        Inventory inv = Player.instance.inventoryController;
        
        inv.UpdateStowawayExperience(Inventory.StowawayType.hpUp, game.HpTrainUpPerBattle * 25);
        inv.UpdateStowawayExperience(Inventory.StowawayType.attackUp, game.AttackTrainUpPerBattle * 25);
        inv.UpdateStowawayExperience(Inventory.StowawayType.umamiUp, game.UmamiTrainUpPerBattle * 25);
        inv.UpdateStowawayExperience(Inventory.StowawayType.slotCharge, game.SlotTrainUpPerBattle * 25);
        inv.UpdateStowawayExperience(Inventory.StowawayType.barbedHook, game.BarbedHookTrainUpPerBattle * 25);
    }
    
    #region DebugLogInventory

    [Button]
    public void PrintInv()
    {
        // Logs each slot's item asset name, not its display name, with its amount.
        string fullMessage = "Inventory:";
        this.inventory.ForEach(invslot =>
        {
            fullMessage += " - " + invslot.LookupItem().name + ": " + invslot.amount;
        });
        Debug.Log(fullMessage);
    }
    #endregion
}
