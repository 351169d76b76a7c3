/*
 * Update works in two phases split by openedAt. Until the popup opens, it reapplies the open
 * condition to every child each frame. After that only the close check runs, and control taken
 * away on opening is given back on the frame the popup is destroyed.
 */
using UnityEngine;

// Holds a popup hidden while its open condition blocks, shows it for its time, then closes it once nothing blocks that
public class PopUpCondition : MonoBehaviour
{
    public POPUPCollectableData.PopupCondition blockToOpenCondition;
    public POPUPCollectableData.PopupCondition blockToClose;
    public bool playerCanInteractDuringPopup = true;
    public bool ignoreNotebook;
    public float displayTime = 3f;

    /// <summary>
    /// A negative value means the popup has not opened yet, since Time.time is never below zero.
    /// </summary>
    float openedAt = -1f;

    public void Update()
    {
        if (openedAt < 0f)
        {
            bool blocked = blockToOpenCondition != null && blockToOpenCondition.Blocks();
            foreach (Transform child in transform)
                child.gameObject.SetActive(!blocked);
            if (blocked)
                return;
            openedAt = Time.time;
            if (!playerCanInteractDuringPopup)
                Player.isControllable = false;
        }

        if (Time.time - openedAt >= displayTime && (blockToClose == null || !blockToClose.Blocks()))
        {
            if (!playerCanInteractDuringPopup)
                Player.isControllable = true;
            Destroy(gameObject);
        }
    }
}
