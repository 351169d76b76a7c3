using System.Collections;
using UnityEngine;

// The HUD title that shows an area's name for a few seconds when the player enters it.
public class AreaTextScript : MonoBehaviour
{
    public static AreaTextScript instance;
    public LocalizedText areaText;
    public float showTime = 3f;

    public void Awake()
    {
        instance = this;
    }

    public void DisplayAreaText(MoonSnailShell mss)
    {
        areaText.SetKey(mss != null && mss.areaZone != null ? mss.areaZone.displayName : AreaZone.currentDisplayName);
        StopAllCoroutines();
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        areaText.gameObject.SetActive(true);
        yield return new WaitForSeconds(showTime);
        areaText.gameObject.SetActive(false);
    }
}
