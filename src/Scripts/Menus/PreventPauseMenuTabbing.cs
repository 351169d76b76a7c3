/*
 * Holds a window reference and a static list shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreventPauseMenuTabbing : MonoBehaviour {

    public MenuWindow window;

    public static List<PreventPauseMenuTabbing> activeScripts = new List<PreventPauseMenuTabbing>();
}
