using System.Collections.Generic;
using UnityEngine;

// The other half of PassengerManager: the stowaways' stats on the player, their models and the chum fish that follow the crab.
public partial class PassengerManager
{
    public static int pickupCount;
    public List<GameObject> chums = new List<GameObject>();
    public GameObject ppZone;
    StatBlock.GameStat[] appliedStats = new StatBlock.GameStat[0];
    Player appliedTo;

    public void UpdateStats()
    {
        this.AddStatsFromPassengers(true, false);
    }

    // Takes the stats last given to the player back, then gives it the current totals (none when !add); it keeps its
    // own copy, since SetPassengerEffects clears the totals before it counts them again. A new crab (a respawn) never
    // held the last ones, so nothing is taken from it
    public void AddStatsFromPassengers(bool add, bool keepApplied)
    {
        Player p = Player.instance;
        if (p == null || keepApplied) return;
        if (appliedTo == p)
        {
            foreach (var stat in appliedStats) ApplyStat(p, stat, -1);
        }
        appliedStats = add && totalStatModifiers != null ? (StatBlock.GameStat[])totalStatModifiers.Clone() : blankStatArray;
        appliedTo = p;
        foreach (var stat in appliedStats) ApplyStat(p, stat, 1);
    }

    static void ApplyStat(Player p, StatBlock.GameStat stat, int sign)
    {
        if (stat == null || stat.blockType != StatBlockType.STAT) return;
        int amount = sign * Mathf.RoundToInt(stat.amount);
        switch (stat.type)
        {
            case StatBlock.STAT.ATTACK:
                p.atk += amount;
                break;
            case StatBlock.STAT.DEFENSE:
                p.def += amount;
                break;
            case StatBlock.STAT.HEALTH:
                p.ModifyAllHealth(Mathf.RoundToInt(p.maxHp) + amount);
                break;
            case StatBlock.STAT.DAMAGE_MULTIPLIER:
                if (sign > 0)
                {
                    p.stats.damageMultiplier.activeMods.Add(stat.amount);
                }
                else
                {
                    p.stats.damageMultiplier.activeMods.Remove(stat.amount);
                }
                break;
            default:
                if (sign > 0)
                {
                    p.stats.baseDamageAdditive.activeMods.Add(stat.amount);
                }
                else
                {
                    p.stats.baseDamageAdditive.activeMods.Remove(stat.amount);
                }
                break;
        }
    }

    // The stowaway's model rides on the crab
    public void spawnStowaway(StowawayCollectable stowaway)
    {
        if (stowaway.head_down != null) stowaway.head_down.SetActive(true);
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Vector3 forward)
    {
        return PoolManager.instance.InstantiateFromPool(prefab, position, Quaternion.LookRotation(forward));
    }

    // Back to the pool: the pool reuses inactive copies
    public GameObject ReturnToPool(GameObject friend)
    {
        if (friend != null) friend.SetActive(false);
        return friend;
    }

    public void RemoveAllChum()
    {
        foreach (var chum in this.spawnedFish) this.DespawnFriend(chum);
        this.spawnedFish = new GameObject[0];
    }

    public void destroy_passengers()
    {
        foreach (var chum in this.spawnedFish) Destroy(chum);
        this.spawnedFish = new GameObject[0];
        foreach (var stow in this.activeStowaways) if (stow != null && stow.head_down != null) stow.head_down.SetActive(false);
    }

    public void SpawnPPZone()
    {
        Instantiate(ppZone, Player.instance != null ? Player.instance.transform.position : transform.position, Quaternion.identity);
    }
}
