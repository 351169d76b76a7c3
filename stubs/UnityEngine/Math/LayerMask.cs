// Stand-in for the Unity engine (UnityEngine): LayerMask — plain, in-memory layer name table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        // Unity's built-in layers; a name the project settings would define gets the next free user layer on first use.
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };
        private static readonly object s_Lock = new object();

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (s_Lock) return s_Names[layer] ?? "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Lock)
            {
                int i = Array.IndexOf(s_Names, layerName);
                if (i >= 0) return i;
                for (int l = 6; l < 32; l++) if (s_Names[l] == null) { s_Names[l] = layerName; return l; }
                if (s_Names[3] == null) { s_Names[3] = layerName; return 3; }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                // In Unity a name missing from the project settings adds no bit to the mask. Here
                // NameToLayer first hands such a name a layer, so its bit is set.
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
