using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base Reader.
/// </summary>
public class ReaderBase : MonoBehaviour
{
    /// <summary>
    /// Enables unselectable choice to be dictate by an entity.
    /// </summary>
    public virtual bool overrideChoiceValues => false;

    [ShowIf("showDefaultEvents")]
    public UnityEvent isNotUnlocked;
    [ShowIf("showDefaultEvents")]
    public UnityEvent isUnlocked;
    public virtual bool showDefaultEvents => true;

    public virtual void Awake()
    {

    }

    /// <summary>
    /// Unsubscribes only while a SaveDataMgr instance exists.
    /// </summary>
    public void OnDestroy()
    {
        if (SaveDataMgr.instance != null)
        {
            SaveDataMgr.OnSaveDataFinishedLoad -= IsUnlocked;
            SaveDataMgr.OnSaveDataFinishedLoad -= IsNotUnlocked;
        }
    }

    //call if active 
    public virtual void IsUnlocked()
    {
        // Both handlers come off before the event fires, so a delayed activation runs at most once
        // per subscription.
        DestroySelf();

        isUnlocked.Invoke();
    }

    //call if not active
    public virtual void IsNotUnlocked()
    {
        DestroySelf();

        isNotUnlocked.Invoke();
    }

    /// <summary>
    /// Only unsubscribes from the load event; the component and its GameObject stay.
    /// </summary>
    public void DestroySelf()
    {
        SaveDataMgr.OnSaveDataFinishedLoad -= IsUnlocked;
        SaveDataMgr.OnSaveDataFinishedLoad -= IsNotUnlocked;
    }
}
