/*
 * Button for one zone index that forwards select and teleport requests to a shared TeleportPanel
 * and toggles a shop marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSSShellButton : ButtonFlag
{
    public int index;
    public TeleportPanel teleportPanel;
    public Image shopIndicator;

    public void SelectMSS()
    {
        teleportPanel.SelectZone(index);
    }

    public void Teleport()
    {
        teleportPanel.SelectZone(index);
        teleportPanel.Teleport();
    }

    public void EnableShopIndicators(List<ShopDataBase> shops)
    {
        // Only the list's count is checked: an empty list hides the marker, and any entry shows
        // it.
        shopIndicator.enabled = shops.Count > 0;
    }

    public void DisableAllShopIndicators()
    {
        shopIndicator.enabled = false;
    }
}
