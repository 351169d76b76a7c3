/*
 * Swaps two objects on one choice: when the choice parsed from myChoice is unlocked, before is
 * hidden and after shown, otherwise the reverse.
 */
using UnityEngine;

public class NephroDefeatedProgress : ProgressReaderBase
{
    public GameObject before;
    public GameObject after;
    public override void UpdateState(ProgressData data)
    {
        if (data[ParseChoice(myChoice)].unlocked)
        {
            before.SetActive(false);
            after.SetActive(true);
        }
        else
        {
            before.SetActive(true);
            after.SetActive(false);
        }
    }
}
