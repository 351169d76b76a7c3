using System;
using System.Collections.Generic;
using UnityEngine;

//Hands out the pooled indicators (prefab: GlobalSettings.interactableIndicator)
public class IndicatorManager : MonoBehaviour
{
    static IndicatorManager _instance;

    public static IndicatorManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("IndicatorManager").AddComponent<IndicatorManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public List<Indicator> pool = new List<Indicator>();

    //Gives onFound the first free (inactive) pooled indicator that passes the check, making a new one when none is free
    public void SetIndicatorClosest(Predicate<Indicator> check, Action<Indicator> onFound)
    {
        pool.RemoveAll(i => i == null);
        Indicator free = pool.Find(i => !i.gameObject.activeSelf && check(i));
        if (free == null)
        {
            Indicator prefab = GlobalSettings.settings.interactableIndicator;
            free = prefab != null ? Instantiate(prefab, transform) : new GameObject("Indicator").AddComponent<Indicator>();
            free.transform.SetParent(transform);
            free.gameObject.SetActive(false);
            pool.Add(free);
        }
        onFound(free);
    }
}

public static class SlotManager
{
    //A slot check that only accepts slots that still exist
    public static Predicate<T> CheckIfNotNull<T>() where T : UnityEngine.Object
    {
        return s => s != null;
    }
}
