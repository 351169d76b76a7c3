/*
 * Paged button list that only adds closing by deactivation and an inspector button to respawn its
 * capsules.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class ShellSelectionList : PagedButtonList
{
    public TextMeshProUGUI counter;

    public override void SpawnCapsules()
    {
        base.SpawnCapsules();
    }

    public void CloseList()
    {
        gameObject.SetActive(false);
    }

    [Button]
    public void DebugRefresh()
    {
        SpawnCapsules();
    }
}
