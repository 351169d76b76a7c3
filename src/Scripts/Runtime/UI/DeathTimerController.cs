using TMPro;
using UnityEngine;

// The countdown shown while the player is dying; at zero the game is over.
public class DeathTimerController : MonoBehaviour
{
    public static DeathTimerController instance;
    public Canvas canvas;
    public GameObject parent;
    public TextMeshProUGUI timerText;
    public float duration = 10;
    public float timer;

    public void Awake()
    {
        instance = this;
        timer = duration;
    }

    public void UpdateTimerUI()
    {
        timer = Mathf.Max(0, timer - Time.deltaTime);
        timerText.text = Mathf.CeilToInt(timer).ToString();
    }

    public void ResetTimer()
    {
        timer = duration;
        canvas.enabled = false;
        parent.SetActive(false);
    }
}
