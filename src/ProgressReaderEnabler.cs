/*
 * Toggles two groups by one choice: when the choice from myChoice is unlocked, every object in
 * before is deactivated and every one in after activated, otherwise the reverse. Every entry must
 * be assigned.
 */
using UnityEngine;
using NaughtyAttributes;
public class ProgressReaderEnabler : ProgressReaderBase
{
    [Label("Only Active Before Progress")]
    public GameObject[] before;
    [Label("Only Active After Progress")]
    public GameObject[] after;
    public override void UpdateState(ProgressData data)
    {
        if (data[ParseChoice(myChoice)].unlocked)
        {
            foreach(GameObject g in before)
            {
                g.SetActive(false);
            }
            foreach(GameObject g in after)
            {
                g.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject g in before)
            {
                g.SetActive(true);
            }
            foreach (GameObject g in after)
            {
                g.SetActive(false);
            }
        }
    }
}
