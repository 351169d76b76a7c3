/*
 * Shows which kril mode the orbit camera is in by enabling the text that matches NoClipOrbitCam's
 * krilMode. The static instance is the HUD enabled most recently.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class NoClipHUD : MonoBehaviour
{
    public static NoClipHUD _instance;

    public Color on;
    public Color off;

    public TextMeshProUGUI holdingKrilText;
    public TextMeshProUGUI krilOnText;
    public TextMeshProUGUI krilOffText;

    public static NoClipHUD instance {
        get => _instance;
        set {
            _instance = value;
        }
    }

    public void OnEnable()
    {
        instance = this;
    }

    public void Start()
    {
        SetKrilModeText();
    }

    [Button]
    public void SetKrilModeText()
    {
        
        // Each text is lit only for its own mode, so at most one shows, and none shows for any
        // other mode value.
        holdingKrilText.enabled = NoClipOrbitCam.instance.krilMode == NoClipOrbitCam.KrilMode.SetToPoint;
        krilOnText.enabled = NoClipOrbitCam.instance.krilMode == NoClipOrbitCam.KrilMode.Attention;
        krilOffText.enabled = NoClipOrbitCam.instance.krilMode == NoClipOrbitCam.KrilMode.Off;
    }
}
