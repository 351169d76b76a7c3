using System.Collections.Generic;
using UnityEngine;

public class Toolbox
{
    public static readonly Toolbox instance = new Toolbox();

    // The debug console is open while a console shows the game's log
    public bool inDebugConsole
    {
        get
        {
            ConsoleToGUI console = Object.FindObjectOfType<ConsoleToGUI>();
            return console != null && console.doShow;
        }
    }

    static readonly Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

    // One shared wait per duration instead of a new one each yield.
    public static WaitForSeconds GetWait(float seconds)
    {
        if (!waits.TryGetValue(seconds, out WaitForSeconds wait))
            waits[seconds] = wait = new WaitForSeconds(seconds);
        return wait;
    }
}
