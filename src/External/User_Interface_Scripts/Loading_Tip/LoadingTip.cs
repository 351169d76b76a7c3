/*
 * Puts a random tip from the assigned collection into the text each time the object is enabled,
 * and again whenever the inspector button is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Belvinia;
using NaughtyAttributes;

public class LoadingTip : MonoBehaviour {
    public LocalizedText text;
    public bool randomizeOnEnable;
    public LoadingTipCollection tips;

    public void OnEnable() {
        RandomizeLoadingTip();
    }

    [Button("Test Randomize")]
    public void RandomizeLoadingTip() {
        string newTip = tips.GetRandomEntry();
        text.SetText(newTip);
    }
}
