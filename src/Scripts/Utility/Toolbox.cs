using System.Collections.Generic;
using UnityEngine;

public class Toolbox
{
    public static readonly Toolbox instance = new Toolbox();

    public bool inDebugConsole;

    static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

    // One shared wait per duration instead of a new one each yield.
    public static WaitForSeconds GetWait(float seconds)
    {
        if (!waits.TryGetValue(seconds, out WaitForSeconds wait))
            waits[seconds] = wait = new WaitForSeconds(seconds);
        return wait;
    }
}
