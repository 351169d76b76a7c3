using System.Collections;
using UnityEngine;

public class CutsceneMaster : MonoBehaviour
{
    public static CutsceneMaster instance;

    public void Awake()
    {
        instance = this;
    }

    //Eases the time scale from the slow motion back to normal over the given seconds
    public void SlowMoOut(float time)
    {
        StartCoroutine(SlowMoOutRoutine(time));
    }

    public IEnumerator SlowMoOutRoutine(float time)
    {
        float start = Time.timeScale;
        for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
        {
            GameManager.instance.SetTimeScale(Mathf.Lerp(start, 1f, t / time));
            yield return null;
        }
        GameManager.instance.EndSlowMo();
    }
}
