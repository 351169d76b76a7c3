/*
 * When the reader's choice is set in the loaded progress, hides before if it is assigned and shows
 * after; otherwise both are left unchanged.
 */
using UnityEngine;

public class GotStringQuestProgress : ProgressReaderBase
{
    public GameObject before;
    public GameObject after;

    public override void UpdateState(ProgressData data)
    {
        if (myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)))
        {
            if(before != null)
                before.SetActive(false);
            after.SetActive(true);
        }
    }
}
