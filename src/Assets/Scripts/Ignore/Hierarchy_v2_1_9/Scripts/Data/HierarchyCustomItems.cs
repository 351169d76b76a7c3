/*
 * Serializable per-object settings for drawing a custom row: a target GameObject, an optional
 * background with its color, style and span, and an optional label override with offset and color.
 */
using System;
using UnityEngine;


namespace Hierarchy2 {

    [Serializable]
    public class CustomRowItem {

        public GameObject gameObject;

        // Background
        public bool useBackground = false;
        public Color backgroundColor = new Color(1, 1, 1, 0.1f);
        public BackgroundStyle backgroundStyle = BackgroundStyle.Solid;
        public BackgroundMode backgroundMode = BackgroundMode.Full;
        public enum BackgroundMode {Full, Name}
        public enum BackgroundStyle {Solid, Ramp}

        // Label
        public bool overrideLabel = false;
        public Vector2 labelOffset = new Vector2(0, 0);
        public Color labelColor;

    }
}
