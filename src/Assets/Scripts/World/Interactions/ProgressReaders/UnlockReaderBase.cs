/*
 * Subscribes in Awake to SaveDataMgr.OnUnlockableDataLoaded and, on each load, fires isUnlocked or
 * isNotUnlocked depending on whether the SkillWorldUnlocks entry in choice is unlocked in that
 * data. OnDestroy removes the subscription.
 */
using Cinemachine.PostFX;
using UnityEngine;

/// <summary>
/// Designed to replace simple progress reader and support progress setter scripts.
/// </summary>
public class UnlockReaderBase : ReaderBase
{
    public SkillWorldUnlocks choice;

    public void Awake()
    {
        SaveDataMgr.OnUnlockableDataLoaded += CheckUnlockData;
    }

    public void OnDestroy()
    {
        SaveDataMgr.OnUnlockableDataLoaded -= CheckUnlockData;
    }

    public void CheckUnlockData(UnlockableData data)
    {
        UpdateState(data);
    }

    public virtual void UpdateState(UnlockableData data)
    {
        if (data[choice].unlocked)
            IsUnlocked();
        else
            IsNotUnlocked();
    }

    public virtual void IsUnlocked()
    {
        DestroySelf();

        isUnlocked.Invoke();
    }

    public virtual void IsNotUnlocked()
    {
        DestroySelf();

        isNotUnlocked.Invoke();
    }
}
