using System.Collections;
using UnityEngine;

public static class IntUtil
{
    // Waits out the given number of physics steps
    public static IEnumerator WaitFixedFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
            yield return new WaitForFixedUpdate();
    }
}
