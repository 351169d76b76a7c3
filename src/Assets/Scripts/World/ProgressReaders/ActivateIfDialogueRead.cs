using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saving this for the existing prototype, recommending not using as it forces unsightly logic in our react method
/// </summary>
public class ActivateIfDialogueRead : ProgressReaderBase
{
    //this string is comprised of the name of the knot + the index of the 
    //dialogue line in order from 0, as just the "knotName" will cause
    //troubles when the game checks for different portrait lines and 
    //selectable lines.
    //The other way to do this is to have each knot guaranteed to have only
    //1 selectable line per 1 portait line, which is not great for story telling.
    public string index;

    public List<MonoBehaviour> activateIfRead;
    public List<MonoBehaviour> deactivateIfRead;

    /// <summary>
    /// Replaces the base logic entirely: choice is ignored and the isUnlocked and isNotUnlocked
    /// events never fire. The two lists always end up in opposite states.
    /// </summary>
    public override void UpdateState(ProgressData data)
    {
        if (data.speachHistoryList.Contains(SaveDataMgr.IndexToKeyString(index)))
        {
            foreach (var item in activateIfRead)
            {
                item.gameObject.SetActive(true);
            }

            foreach (var item in deactivateIfRead)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (var item in activateIfRead)
            {
                item.gameObject.SetActive(false);
            }

            foreach (var item in deactivateIfRead)
            {
                item.gameObject.SetActive(true);
            }
        }
    }
}
