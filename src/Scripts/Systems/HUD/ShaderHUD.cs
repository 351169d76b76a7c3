using UnityEngine;

// The overlay the HUD shows while a shader cutscene's tutorial plays.
public class ShaderHUD : MonoBehaviour
{
    public static ShaderHUD instance;
    public GameObject overlay;

    public void Awake()
    {
        instance = this;
    }

    public static void Open()
    {
        instance.overlay.SetActive(true);
    }

    public static void Close()
    {
        instance.overlay.SetActive(false);
    }
}
