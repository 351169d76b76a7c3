using UnityEngine;

// Shows its canvas group while enabled, hides it while disabled
public class CanvasGroupToggle : MonoBehaviour
{
    public void OnEnable()
    {
        GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void OnDisable()
    {
        GetComponent<CanvasGroup>().alpha = 0f;
    }
}
