/*
 * Keeps the number of the current section and asks LevelManager to switch the loaded sections when
 * a zone is entered.
 */
using UnityEngine;

public class ZoneManager : MonoBehaviour
{
    public enum ZoneProtectState { Off, SectionsOnly }

    public static ZoneManager instance;
    public ZoneProtectState zoneProtectState;
    public int currentSection;

    public void Awake()
    {
        instance = this;
    }

    public void OnEnteredZone(int section, int[] loadSections)
    {
        //While protected (no-clip), crossing zones doesn't swap the loaded sections
        if (zoneProtectState == ZoneProtectState.SectionsOnly) return;
        ManualSetSectionActive(section, loadSections);
    }

    /// <summary>
    /// Unlike OnEnteredZone, this ignores zoneProtectState, so it switches sections even while
    /// protection is on.
    /// </summary>
    public void ManualSetSectionActive(int section, int[] loadSections)
    {
        SetCurrentSection(section);
        LevelManager.instance.SetSectionActive(section, loadSections);
    }

    public void SetCurrentSection(int section)
    {
        currentSection = section;
    }
}
