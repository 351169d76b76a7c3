using System.Collections;
using UnityEngine;

public partial class ScuttleportShellSpawner
{
    public float shellFadeTime = 1f;

    // Fades the spawned shell in; a failed spawn's shell fades out instead and is put away
    public IEnumerator FadeInShell(Shell shell, bool fadeIn)
    {
        for (float t = 0f; t < 1f; t += Time.deltaTime / shellFadeTime)
        {
            SetShellAlpha(shell, fadeIn ? t : 1f - t);
            yield return null;
        }
        SetShellAlpha(shell, fadeIn ? 1f : 0f);
        if (!fadeIn)
            shell.gameObject.SetActive(false);
    }

    public void SetShellAlpha(Shell shell, float alpha)
    {
        foreach (Renderer r in shell.renderers)
            r.material.color = r.material.color.SetA(alpha);
    }
}
