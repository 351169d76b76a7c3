using System.Collections;
using UnityEngine;

// An item that melts away when its entity is hit while vulnerable: it sinks flat over meltTime, then is gone.
public class MeltableItem : MonoBehaviour
{
    public float meltTime = 1f;
    public bool melted;

    public void ApplyMelt(Entity target)
    {
        if (melted)
            return;
        melted = true;
        StartCoroutine(MeltRoutine());
    }

    public IEnumerator MeltRoutine()
    {
        Vector3 scale = transform.localScale;
        for (float t = 0f; t < meltTime; t += Time.deltaTime)
        {
            transform.localScale = new Vector3(scale.x, scale.y * (1f - t / meltTime), scale.z);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
