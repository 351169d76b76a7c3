/*
 * On enable, copies this component's area music event and title flag onto the linked AreaZone,
 * overwriting that zone's own values.
 */
using UnityEngine;

public class AreaZoneDemoOverride : MonoBehaviour
{
    public string areaMusic;

    public bool showAreaText;

    public AreaZone zone;

    public void OnEnable()
    {
        zone.areaMusic = areaMusic;
        zone.showTitle = showAreaText;
    }
}
