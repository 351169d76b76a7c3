/*
 * Zone tab button that registers itself in teleportPanel.buttonsInUse under its ZoneSelection slot
 * and selects that zone, either at once or after the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSSZoneButton : ButtonFlag
{
    public TeleportPanel.ZoneSelection zoneSelection;
    public Level zoneLevel;
    public TeleportPanel teleportPanel;
    public Image shopIndicator;

    public void SelectZone()
    {
        teleportPanel.buttonsInUse[(int)zoneSelection] = this;
        teleportPanel.SelectZone((int)zoneSelection);
    }
    public IEnumerator InitTabSelectionNextFrame()
    {
        yield return new WaitForEndOfFrame();
        teleportPanel.SelectZone((int)zoneSelection);
        yield break;
    }
    public void ButtonClicked()
    {
        // The warning is flagged when the zone belongs to a Level other than the current one, and
        // it is set before teleporting.
        teleportPanel.willHaveOffLevelWarning = zoneLevel != Level.instance;
        teleportPanel.Teleport();
    }

    public void DisableAllShopIndicators()
    {
        shopIndicator.enabled = false;
    }

    /// <summary>
    /// Lit when any listed shop is non-null and operational; an empty list leaves it off.
    /// </summary>
    public void EnableShopIndicators(List<ShopDataBase> shops)
    {
        shopIndicator.enabled = false;
        foreach(ShopDataBase shopData in shops)
            shopIndicator.enabled = shopIndicator.enabled || (shopData != null && shopData.operational);
    }
}
