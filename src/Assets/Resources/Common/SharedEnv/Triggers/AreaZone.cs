using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

public class AreaZone : TriggerZone
{
    public static List<AreaZone> activeZones = new List<AreaZone>();
    public bool showTitle = true;

    [ReadOnly]
    public MoonSnailShell mss;

    public static AreaZone currentZone;

    public static string currentDisplayName;

    [Localized]
    public string displayName;

    public string areaMusic;
    public string combatMusic;
    // The level this zone leads out of and into, and the last level a zone led into
    public Level outAreaFrom, outAreaTo;
    public static Level outAreaOld;

    public void Awake()
    {
        GameManager.Setup();
        activeZones.Add(this);


#if UNITY_EDITOR
        if (areaMusic == "")
            Debug.LogWarning($"{gameObject.GetPath()} does not have an area music event set", gameObject);
        if (combatMusic == "")
            Debug.LogWarning($"{gameObject.GetPath()} does not have a combat music event set", gameObject);
#endif
    }

    public void OnDestroy()
    {
        activeZones.Remove(this);
    }

    public static void ActivateZone(string id)
    {
        AreaZone zone = activeZones.First(x => x.mss.nameID == id);
        zone.DisplayAreaText();
        zone.StartMusic();
    }

    public void OnTriggerStay(Collider coll)
    {
        if (currentZone != null && currentZone != this && currentZone.transform.IsChildOf(transform) == false)
        {
            Reset();
            EnterZone(false);
        }
    }

    public override void OnTriggerEnter(Collider coll)
    {
        base.OnTriggerEnter(coll);
    }

    public override void EnterZone()
    {
        EnterZone(false);
    }

    public void EnterZone(bool forceTitle)
    {
#if UNITY_EDITOR
        Profile.BeginSample("Enter Zone", gameObject);
#endif

        if (currentZone != this)
        {
            currentZone = this;
            currentDisplayName = displayName;

            if (showTitle == true || forceTitle)
            {
                DisplayAreaText();
            }

            if (mss != null && mss.typeOfShell == MoonSnailShell.ShellType.NORMAL)
            {
                StartMusic();
            }
        }

#if UNITY_EDITOR
        Profile.EndSample();
#endif
    }

    public virtual void StartMusic()
    {
        AudioManager.StartAreaMusic(areaMusic);
    }

    public static Transform TryGetAreaTransform(string areaName)
    {
        AreaZone zone = FindObjectsOfType<AreaZone>(true).FirstOrDefault(x => x.name == areaName);
        return zone != null ? zone.transform : null;
    }

    public static void StartCurrentMusic()
    {
        currentZone.StartMusic();
    }

    public static void Reset()
    {
        currentZone = null;
        currentDisplayName = null;
    }

    public void DisplayAreaText()
    {
        AreaTextScript.instance.DisplayAreaText(mss);
    }
}
