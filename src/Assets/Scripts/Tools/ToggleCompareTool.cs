/*
 * Editor helper that switches two lists of GameObjects on and off for side-by-side comparison. Its
 * inspector buttons show both groups, hide both, or show one group while hiding the other.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

[ExecuteInEditMode]
public class ToggleCompareTool : MonoBehaviour {

    public static ToggleCompareTool _tool;

    [SerializeField] public List<GameObject> groupA;

    [SerializeField] public List<GameObject> groupB;

    [Button("Enable All")]
    public void EnableAll() {

        for (int i = 0; i < groupB.Count; i++) {
            groupB[i].SetActive(true);
        }

        for (int i = 0; i < groupA.Count; i++) {
            groupA[i].SetActive(true);
        }

    }

    [Button("Disable All")]
    public void DisableAll() {

        for (int i = 0; i < groupB.Count; i++) {
            groupB[i].SetActive(false);
        }

        for (int i = 0; i < groupA.Count; i++) {
            groupA[i].SetActive(false);
        }

    }

    /// <summary>
    /// IsolateA hides group B before it shows group A, so an object listed in both groups ends
    /// active. IsolateB sets the groups in the opposite order, so such an object ends inactive.
    /// </summary>
    [Button("Isolate Group A")]
    public void IsolateA() {

        for (int i = 0; i < groupB.Count; i++) {
            groupB[i].SetActive(false);
        }

        for (int i = 0; i < groupA.Count; i++) {
            groupA[i].SetActive(true);
        }

    }

    [Button("Isolate Group B")]
    public void IsolateB() {

        for (int i = 0; i < groupB.Count; i++) {
            groupB[i].SetActive(true);
        }

        for (int i = 0; i < groupA.Count; i++) {
            groupA[i].SetActive(false);
        }

    }


}
