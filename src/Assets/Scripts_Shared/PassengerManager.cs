/*
 * Tracks the stowaways the player carries and turns them into combined modifier and stat totals.
 * activeStowaways serves two roles: slots are addressed by index, with null marking an empty slot,
 * and inventory entries are appended with Add. Equipping, unequipping, losing or regaining a
 * stowaway changes the list and then calls SetPassengerEffects. That call clears
 * totalStatModifiers, rebuilds totalStowawayMods and the stat array from every non-null entry
 * through CalculateAllMods, then calls UpdateStats. Static helpers read these totals through a
 * lazily found instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using NaughtyAttributes;

/// <summary>
/// Holds one float per StowawayModType in modifiers and fromShell, plus a set of named flat
/// upgrades.
/// </summary>
[System.Serializable]
public class StowawayModifiers {
    public float[] fromShell;
    public float[] modifiers;
    // A body stowaway's flat upgrades
    public float diveSpeedMultiplier, healthUpgrade, pogoHeightUpgrade, sprintSpeedMultiplier, umamiUpgrade, defenseUpgrade, staminaUpgrade, gravity;

    /// <summary>
    /// Leaves both arrays null, so InitModifiers must run before GetStowawayModValue is used.
    /// </summary>
    public StowawayModifiers() { }

    /// <summary>
    /// Sets six of the flat upgrades; staminaUpgrade and gravity stay 0 and both arrays stay null.
    /// </summary>
    public StowawayModifiers(float diveSpeedMultiplier, float healthUpgrade, float pogoHeightUpgrade, float sprintSpeedMultiplier, float umamiUpgrade, float defenseUpgrade) {
        this.diveSpeedMultiplier = diveSpeedMultiplier;
        this.healthUpgrade = healthUpgrade;
        this.pogoHeightUpgrade = pogoHeightUpgrade;
        this.sprintSpeedMultiplier = sprintSpeedMultiplier;
        this.umamiUpgrade = umamiUpgrade;
        this.defenseUpgrade = defenseUpgrade;
    }

    public float GetStowawayModValue(StowawayModType type) {
        // Indexes by the enum's integer value, so this throws if the arrays were never allocated
        // or if type is ___LAST or later.
        return this.modifiers[(int)type];
    }

    public void InitModifiers() {
        // ___LAST is used as a count: each entry declared before it gets an index from 0 to
        // mCount-1.
        int mCount = (int)StowawayModType.___LAST;
        this.modifiers = new float[mCount];
        this.fromShell = new float[mCount];
    }
}

public partial class PassengerManager : MonoBehaviour {
    public static PassengerManager instance { get {
        // Searches inactive objects too and takes the first match. In the editor, it skips
        // managers in scenes whose path contains "Editor". If nothing qualifies, the result stays
        // null and the search runs again on the next access.
        if(PassengerManager._instance == null) {
            PassengerManager[] passengerMans = FindObjectsOfType<PassengerManager>(true);
            foreach(var pMan in passengerMans) {
                if(Application.isEditor && pMan.gameObject.scene.path.Contains("Editor")) continue;
                PassengerManager._instance = pMan;
                break;
            }
        }
        return PassengerManager._instance;
    }}
    
    public static PassengerManager _instance = null;
    
    [FormerlySerializedAs("activePassengers")]
    [SerializeField]
    public List<StowawayCollectable> activeStowaways;

    [FormerlySerializedAs("totalHitModifiers")]
    [ReadOnly, SerializeField]
    public StowawayModifiers totalStowawayMods;
    [ReadOnly] public StatBlock.GameStat[] totalStatModifiers;
    
    [ReadOnly] public GameObject[] spawnedFish;
    [ReadOnly] public int debugCurrent;
    
    public StatBlock.GameStat[] blankStatArray = {};

    public List<string> invalidPass;
    public string stowawaySource;
    // The stowaway riding in the inventory's first slot
    public StowawayCollectable curTraveller;
    
    public bool canEquipPassenger {
        // The test is strictly below the maximum and ignores the incoming stowaway's weight. With
        // a max of 10 and a current weight of 9, a weight-5 stowaway still equips, giving 14.
        get { return this.currentWeight < GameDataStorage.stowawayWeightMax; }
    }

    public int currentWeight {
        get {
            int totalWeight = 0;

            // Sums every non-null entry, so slots and appended inventory entries both count.
            for(int i = 0; i < this.activeStowaways.Count; i++) {
                if(this.activeStowaways[i] != null) {
                    totalWeight += this.activeStowaways[i].weight;
                }
            }
            return totalWeight;
        }
    }

    [Button]
    public void DebugSetWeight() {
        ListPool<StatBlock.GameStat>.Get(out var extra, this.activeStowaways.Count, true);
        // Copies every entry and nulls its slot before clearing, so the original order can be
        // rebuilt afterwards.
        StowawayCollectable[] collecties = new StowawayCollectable[this.activeStowaways.Count];
        for(int i = 0; i < this.activeStowaways.Count; i++) {
            collecties[i] = this.activeStowaways[i];
            this.activeStowaways[i] = null;
        }
        this.activeStowaways.Clear();
        
        for(int i = 0; i < this.activeStowaways.Count; i++) {
            var choice = collecties[i];
            
            this.EquipPassenger(choice, this.activeStowaways.Count);
            
            for(int j = 0; j < this.totalStatModifiers.Length; j++) {
                if(this.totalStatModifiers[j].blockType != StatBlockType.NONE) {
                    var statModGet = this.totalStatModifiers[j];
                    extra.Add(statModGet);
                }
            }

            this.UnequipPassenger(this.activeStowaways.Count);
        }
        
        // Rebuilds the list from the saved copy, then recomputes the totals.
        this.activeStowaways = new List<StowawayCollectable>(collecties);

            this.SetPassengerEffects();
        for(int i = 0; i < extra.Count; i++) {
            var statModGet = this.totalStatModifiers[i];
            statModGet.amount += extra[i].amount;
            this.totalStatModifiers[i] = statModGet;
        }
    }
    
    [Button]
    public void Init() {
        // Allocates the arrays on the serialized totals, then rebuilds everything from the current
        // list.
        this.totalStowawayMods.InitModifiers();
        this.SetPassengerEffects();
    }

    public static void ResetStowaway() {
        // Reads the backing field directly, so nothing happens until some earlier lookup has set
        // it.
        if(PassengerManager._instance) {
            // The list is emptied before recomputing, so the rebuilt totals come only from global
            // effects. Afterwards totalStatModifiers refers to the same array instance as
            // blankStatArray.
            PassengerManager._instance.activeStowaways = new List<StowawayCollectable>();
            PassengerManager._instance.totalStowawayMods.InitModifiers();
            PassengerManager._instance.SetPassengerEffects();
            PassengerManager._instance.destroy_passengers();
            PassengerManager._instance.totalStatModifiers = PassengerManager._instance.blankStatArray;
        }
    }

    public void AddPassengerToInventory(StowawayCollectable incoming) {
        this.activeStowaways.Add(incoming);
    }
    
    public void SaveActivePassenger(StowawayCollectable incoming, int slot) {
        // The slot must already exist; an index at or past Count throws. debugCurrent records the
        // last slot written.
        this.debugCurrent = slot;
        this.activeStowaways[slot] = incoming;
    }

    public StowawayCollectable SetPassengerToInventory(int choice) {
        StowawayCollectable newPassenger = this.activeStowaways[choice];
        // Nulls the slot instead of removing it, so the indices of later slots do not shift.
        this.activeStowaways[choice] = null;
        return newPassenger;
    }
    
    public bool IsStowawayEquipped(StowawayCollectable collectable) {
        return this.activeStowaways.Contains(collectable);
    }

    public void RemovePassengerFromInventory(StowawayCollectable incoming) {
        // Remove drops only the first equal reference, scanning from index 0.
        this.activeStowaways.Remove(incoming);
    }

    public void UnsaveActivePassenger(int slot) {
        this.activeStowaways[slot] = null;
    }

    public void SetPassengerEffects() {
        // Zeroes the entries in place, so any other holder of the same array also sees zeros.
        // CalculateAllMods then assigns a new array.
        for(int i = 0; i < this.totalStatModifiers.Length; i++) {
            this.totalStatModifiers[i] = default(StatBlock.GameStat);
        }
        this.CalculateAllMods();
        this.UpdateStats();
    }

    public void CheckFriends() {
        List<bool> containsFriends = new List<bool>();
        // Starts SetupChum when any equipped stowaway has HasChum, and otherwise removes all chum.
        containsFriends.Add(PassengerManager.GetIndexOfEquippedStowaway(StowawayModType.HasChum) != -1);
        if(containsFriends.Contains(true)) {
            StartCoroutine(this.SetupChum());
        } else {
            this.RemoveAllChum();
        }
    }

    public IEnumerator SetupChum() {
        // The target is the number of chum prefabs when the list holds more than four entries, and
        // 0 otherwise. Integer Random.Range excludes its upper bound, so chums always equals
        // chumMax. For example, five entries and three prefabs give 3.
        int chumMax = this.activeStowaways.Count > 4 ? this.chums.Count : 0;
        int chums = Random.Range(
            chumMax,
            chumMax + 1
        );
        
        List<GameObject> d2Spawn = new List<GameObject>();
        
        // Spawns one fish per frame into a new list until the target is met. If spawnedFish
        // already holds at least chums entries, nothing spawns. The old fish are then returned and
        // replaced by the new list.
        while(this.spawnedFish.Length < chums && d2Spawn.Count < chums) {
            // Places each fish 3 to 6 units from the manager in a random direction.
            var newlySpawnedFish = Spawn(this.chums[Random.Range(0, this.chums.Count)], transform.position + (Random.insideUnitSphere.normalized * Random.Range(3f, 6f)), Vector3.forward);
            d2Spawn.Add(newlySpawnedFish);
            yield return null;
        }
        
        foreach(var chum in this.spawnedFish) {
            this.DespawnFriend(chum);
        }
        this.spawnedFish = d2Spawn.ToArray();
    }

    public GameObject DespawnFriend(GameObject friend) {
        return this.ReturnToPool(friend);
    }
    
    [Button]
    public void TestPPZone() {
        this.SpawnPPZone();
    }

    [Button]
    public void RemoveAllStats() {
        // Points the totals at the blank array before re-adding the stats with both flags false.
        this.totalStatModifiers = this.blankStatArray;

        this.AddStatsFromPassengers(false, false);
    }
    
    public void AllAddStats() {
        this.AddStatsFromPassengers(true, false);
    }
    
    public void EquipPassenger(StowawayCollectable choice, int slot, bool inv = true) {
        // Does nothing when the current weight has reached the maximum. Otherwise it marks the
        // stowaway as held, stores it in the slot and spawns it. When inv is true it also removes
        // its first reference from the list, and then it recomputes the totals.
        if(this.canEquipPassenger) {
            choice.is_holding = true;

            this.SaveActivePassenger(choice, slot);
            this.spawnStowaway(choice);

            if(inv) {
                this.RemovePassengerFromInventory(choice);
            }
            
            this.SetPassengerEffects();
            this.AllAddStats();
        }
    }

    public void UnequipPassenger(int choice) {
        var stow = this.activeStowaways[choice];
        // Hides head_down only when both the stowaway and head_down exist. The slot is still
        // nulled and the totals recomputed, even if it was already empty.
        if(stow != null && stow.head_down != null) {
            stow.is_holding = false;
            stow.head_down.SetActive(false);
        }
        this.UnsaveActivePassenger(choice);
        this.SetPassengerEffects();
    }

    public void LoseAllPassengers() {
        // Losing a stowaway nulls its slot in place, so the loop's indices stay valid. The list is
        // replaced only after the loop. Totals are recomputed for each lost stowaway and again at
        // the end.
        for(int i = 0; i < this.activeStowaways.Count; i++) {
            var stow = this.activeStowaways[i];
            if(stow != null) {
                this.LosePassengerAtIndex(i);
            }
        }
        
        this.activeStowaways = new List<StowawayCollectable>();
        
        this.SetPassengerEffects();
        this.AllAddStats();
    }

    public void LosePassengerAtIndex(int index) {
        // Marks the stowaway as lost before unequipping it. The recompute below runs even for an
        // empty slot.
        if(this.activeStowaways[index] != null) {
            this.activeStowaways[index].is_holding = false;
            this.activeStowaways[index].is_lost = true;
            this.UnequipPassenger(index);
        }
        
        this.SetPassengerEffects();
        this.AllAddStats();
    }

    public void RegainStowaways(string[] stowArray) {
        // LoseAllPassengers empties the list first, so the looked-up stowaways are appended from
        // index 0 in array order. Each id must resolve to a StowawayCollectable, since the result
        // of the as cast is used without a null check.
        this.LoseAllPassengers();
        for(int i = 0; i < stowArray.Length; i++) {
            var stowaway = InventoryData.LookupItem(stowArray[i]) as StowawayCollectable;
            stowaway.is_lost = false;
            this.SendStowawayToInv(stowaway);
        }

        this.SetPassengerEffects();
        this.AllAddStats();
    }

    public void DoTravellerFromInventory() {
        // Makes sure slot 0 exists and clears it. curTraveller is then equipped there without
        // removing any list entry, and equipping can still be refused on weight.
        if(this.activeStowaways.Count == 0) this.activeStowaways.Add(null);
        if(this.activeStowaways[0] != null) this.UnequipPassenger(0);
        if(this.curTraveller != null) this.EquipPassenger(this.curTraveller, 0, false);
    }

    public void SendStowawayToInv(StowawayCollectable stowaway) {
        this.activeStowaways.Add(stowaway);
    }

    public int FirstEmpty() {
        for(int i = 0; i < this.activeStowaways.Count; i++) {
            if(this.activeStowaways[i] == null) {
                return i;
            }
        }
        // Returns -1 when every entry is filled, including when the list is empty.
        return -1;
    }

    public static void CheckStowawayPickup(CollectableItemData obj) {
        // The counter is incremented before the comparison, so the first pickup is compared as 1.
        // Only the first stowaway whose pickup_count_mod matches applies, and the loop stops
        // there.
        int pickup_count = ++PassengerManager.pickupCount;
        foreach(var stowaway in PassengerManager.instance.activeStowaways) {
            if(stowaway && stowaway.pickup_count_mod == pickup_count) {
                var lodGo = Instantiate(obj.lodGO_instance);
                if(lodGo != null) {
                    // Scales the instantiated copy by slot_size_mod. hasHeldThing becomes true
                    // when the resulting x scale exceeds 1; for example, a scale of 1 times a mod
                    // of 1.5 gives 1.5, which sets it true.
                    lodGo.transform.localScale *= stowaway.slot_size_mod;
                    Player.instance.hasHeldThing = lodGo.transform.localScale.x > 1f;
                }
                break;
            }
        }
    }

    [Button]
    public void CalculateAllMods() {
        // A new object each call means earlier totals are replaced, not accumulated; fromShell
        // stays all zero.
        var mods = new StowawayModifiers();
        mods.InitModifiers();

        for(int i = 0; i < this.activeStowaways.Count; i++) {
            var sw = this.activeStowaways[i];
            if(sw != null) {
                for(int s2 = 0; s2 < sw.hitModifiers.Length; s2++) {
                    // Adds the values by index, so two stowaways with 0.1 and 0.2 at the same
                    // index give 0.3. Each hitModifiers array must be no longer than the number of
                    // mod types.
                    mods.modifiers[s2] += sw.hitModifiers[s2];
                }
            }
        }

        this.totalStowawayMods = mods;
        this.totalStatModifiers = this.ParsePassengersForStats();
    }

    public StatBlock.GameStat[] ParsePassengersForStats() {
        ListPool<StatBlock.GameStat>.Get(out var totalStatsFromStowaways);
        for(int i = 0; i < this.activeStowaways.Count; i++) {
            var sw = this.activeStowaways[i];
            if(sw != null) {
                this.CollectDataFromStowaway(sw, totalStatsFromStowaways);
            }
        }
        
        // Global stowaway effects are appended after the per-stowaway stats.
        GlobalStatEffects.GetEffectsFromGlobals(GlobalStatEffects.STOWAWAY, totalStatsFromStowaways);
        // Copies the list to an array before reclaiming it, because the pooled list is reused
        // afterwards.
        var passengerStats = totalStatsFromStowaways.ToArray();
        ListPool<StatBlock.GameStat>.Reclaim(ref totalStatsFromStowaways);

        return passengerStats;
    }

    public void CollectDataFromStowaway(StowawayCollectable collectable, List<StatBlock.GameStat> totalStatsFromStowaways) {
        ListPool<StatBlock.GameStat>.Get(out var stowawayTotalStats);
        for(int i = 0; i < collectable.stats.Length; i++) {
            var stat = collectable.stats[i];
            // Only two kinds of entries reach the output: STAT blocks, and SUB blocks whose
            // sub_type is VICTIM with each_stow_equipped set.
            if(stat.blockType == StatBlockType.NONE) continue;
            if(stat.blockType == StatBlockType.SUB && stat.sub_type.Is(HitModType.VICTIM, out var vic)) {
                if(stat.each_stow_equipped) {
                    stowawayTotalStats.Add(stat);
                    continue;
                }
                
                if(stat.sub_type.Is(HitModType.CRIT, out var crits)) {
                    int totalCrits = 0;
                    for(int statIndex = 0; statIndex < collectable.stats.Length; statIndex++) {
                        var statCheck = collectable.stats[statIndex];
                        if(statCheck.blockType != StatBlockType.SUB) {
                            continue;
                        }
                        if(statCheck.sub_type.Is(HitModType.CRIT, out var otherCritType)) totalCrits++;
                    }
                    if(totalCrits == 0) continue;
                }
            }
            if(stat.blockType == StatBlockType.STAT) {
                stowawayTotalStats.Add(stat);
            }
        }
        // When nothing qualifies, the pooled list is reclaimed and the output list is left
        // untouched.
        if(stowawayTotalStats.Count == 0) {
            ListPool<StatBlock.GameStat>.Reclaim(ref stowawayTotalStats);
            return;
        }
        totalStatsFromStowaways.AddRange(stowawayTotalStats);
        ListPool<StatBlock.GameStat>.Reclaim(ref stowawayTotalStats);
    }

    public static float GetStowawayModValue(StowawayModType stowawayModType) {
        // Reads the summed value for one type, which requires a found instance with allocated
        // arrays.
        float value = PassengerManager.instance.totalStowawayMods.GetStowawayModValue(stowawayModType);
        return value;
    }

    public static int GetIndexOfEquippedStowaway(StowawayModType stowawayModType) {
        // Returns the index of the first non-null entry that has the mod, or -1 when none has it.
        return PassengerManager.instance.activeStowaways.FindIndex(activeStowaway => activeStowaway != null && activeStowaway.DoesPassengerHaveMod(stowawayModType));
    }

}
