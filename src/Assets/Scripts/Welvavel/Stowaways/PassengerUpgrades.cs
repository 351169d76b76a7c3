/*
 * Holds the sizes of three stowaway slots in the fields slot0 to slot2. The int indexer and
 * SetSlot map 0–2 onto those fields; any other index logs an error, reads return
 * StowawaySize.Small and writes change nothing. UpgradeSlot raises one slot by a single size,
 * capped at Giant, and GetTotal and GetUnlockedCount summarize all three slots.
 */
using System;
using UnityEngine;
using NaughtyAttributes;

[Serializable]
public class PassengerUpgrades
{
    public StowawaySize slot0;
    public StowawaySize slot1;
    public StowawaySize slot2;

    public int GetTotal()
    {
        // Sums the slots' underlying enum values, so the result depends on how StowawaySize is
        // numbered.
        return (int)this[0] + (int)this[1] + (int)this[2];
    }

    public StowawaySize this[int choice]
    {
        get
        {
            switch (choice)
            {
                default:
                    Debug.LogError("Attempting to access a Passenger Slot that doesn't exist!");
                    return StowawaySize.Small;
                case 0:
                    return slot0;

                case 1:
                    return slot1;

                case 2:
                    return slot2;
            }
        }
        set
        {
            switch (choice)
            {
                default:
                    Debug.LogError("Attempting to access a Passenger Slot that doesn't exist!");
                    break;
                case 0:
                    slot0 = value;
                    break;

                case 1:
                    slot1 = value;
                    break;

                case 2:
                    slot2 = value;
                    break;
            }
        }
    }


    [Button]
    public void MaxAllPassengerSlots()
    {
        // Sets every slot to Giant whatever its current size.
        slot0 = StowawaySize.Giant;
        slot1 = StowawaySize.Giant;
        slot2 = StowawaySize.Giant;
    }

    public void UpgradeSlot(int slot)
    {
        switch (slot)
        {
            default:
                Debug.LogError("Attempting to access a Passenger Slot that doesn't exist!");
                break;
            case 0:
                // Adding 1 to the int value steps to the next size, which relies on consecutive
                // values below Giant; a slot already at or above Giant is set to Giant.
                if (slot0 >= StowawaySize.Giant)
                    slot0 = StowawaySize.Giant;
                else
                    slot0 = (StowawaySize)((int)slot0 + 1);
                break;

            case 1:
                if (slot1 >= StowawaySize.Giant)
                    slot1 = StowawaySize.Giant;
                else
                    slot1 = (StowawaySize)((int)slot1 + 1);
                break;

            case 2:
                if (slot2 >= StowawaySize.Giant)
                    slot2 = StowawaySize.Giant;
                else
                    slot2 = (StowawaySize)((int)slot2 + 1);
                break;
        }
    }

    public void SetSlot(int slot, StowawaySize size)
    {
        switch (slot)
        {
            default:
                Debug.LogError("Attempting to access a Passenger Slot that doesn't exist!");
                break;
            case 0:
                slot0 = size;
                break;

            case 1:
                slot1 = size;
                break;

            case 2:
                slot2 = size;
                break;
        }
    }

    public int GetUnlockedCount()
    {
        int returnCount = 0;
        // Counts slots whose size is anything but None, giving 0 to 3.
        if (slot0 != StowawaySize.None)
        {
            returnCount++;
        }

        if (slot1 != StowawaySize.None)
        {
            returnCount++;
        }

        if (slot2 != StowawaySize.None)
        {
            returnCount++;
        }
        return returnCount;
    }
}
