using DG.Tweening;
using UnityEngine;

// Fades its canvas group in when enabled
public class CanvasGroupFadeEnabler : MonoBehaviour
{
    public float fadeTime = 0.5f;

    public void OnEnable()
    {
        GetComponent<CanvasGroup>().DOFade(1f, fadeTime);
    }
}
