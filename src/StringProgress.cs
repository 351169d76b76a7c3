/*
 * On each state update, shows the name of the choice parsed from myChoice in the attached TMP
 * text.
 */
using UnityEngine;
using TMPro;
public class StringProgress : ProgressReaderBase
{
    public override void UpdateState(ProgressData data)
    {
        GetComponent<TMP_Text>().text = data[ParseChoice(myChoice)].name;
    }
}
