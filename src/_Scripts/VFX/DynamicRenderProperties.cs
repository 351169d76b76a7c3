using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class DynamicRenderProperties : RenderProperties
{
    // A broken piece's scale as set up, and how long it takes to fade in when it spawns
    public Vector3 originalLocalScale;
    public float spawnTime = 0.5f;

    public void Awake()
    {
        // Scale is captured once, so every spawn returns to it.
        originalLocalScale = transform.localScale;
    }

    // The piece shows: at its own scale, its value fading from 1 to 0 (or at once)
    public void SpawnDynamicRenderProperties(bool fade = true)
    {
        gameObject.SetActive(true);
        transform.localScale = originalLocalScale;
        if (fade)
        {
            StartCoroutine(FadeRoutine());
        }
        else
        {
            SetDespawnFloat(0f);
        }
    }

    public void ForceSpawn()
    {
        SpawnDynamicRenderProperties(false);
    }

    public void SetDespawnFloat(float f)
    {
        value = f;
        SetProperty();
    }

    public void StartShrink(float time)
    {
        StartCoroutine(ShrinkRoutine(time));
    }

    IEnumerator FadeRoutine()
    {
        for (float t = 0f; t < spawnTime; t += Time.deltaTime)
        {
            // With spawnTime 0.5, after 0.25 s the value is 0.5.
            SetDespawnFloat(1f - t / spawnTime);
            yield return null;
        }
        // Always ends at exactly 0, whatever the last frame's step.
        SetDespawnFloat(0f);
    }

    IEnumerator ShrinkRoutine(float time)
    {
        Vector3 from = transform.localScale;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            // Shrinks from the scale at the time of the call, not the original one, and ends at
            // zero.
            transform.localScale = Vector3.Lerp(from, Vector3.zero, t / time);
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    public void Update()
    {
        SetProperty();
    }
}
