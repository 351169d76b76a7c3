using UnityEngine;
using NaughtyAttributes;
public class SlacktideGateProgress : ProgressReaderAnimator
{
    public override bool boolIsActive => noGut;

    public void OpenGate()
    {
        GetComponent<AudioSource>().Play();
        SetAnimation(true);
        WriteSaveData();
    }

    public void WriteSaveData()
    {
         JSONAdventureExporter exporter = ProgressJSONAdventureExporter.instance;
        ProgressBool prog = transform.root.GetComponentInChildren<ProgressBool>();
        exporter.values[exporter.index] = prog.progressKey;
        exporter.index++;
        exporter.values[exporter.index] = "1";
        exporter.index++;

        ProgressJSONAdventureExporter.instance.save.progressListString = exporter.values;
        ProgressJSONAdventureExporter.instance.DoSave();
    }
}
