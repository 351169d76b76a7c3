/*
 * When the asset is enabled, it becomes the shared palette and rebuilds its name-to-color map from
 * the paired arrays, stopping at the shorter one.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Color Palette")]
public class ColorPalette : ScriptableObject {
    public static ColorPalette main;
    public string[] names;
    public Color[] colors;
    public Dictionary<string, Color> colorByName = new Dictionary<string, Color>();

    public void OnEnable() {
        main = this;
        colorByName.Clear();
        // A repeated name keeps the last color given for it.
        for (int i = 0; names != null && i < names.Length && i < colors.Length; i++) colorByName[names[i]] = colors[i];
    }
}
