/*
 * Maps each SHELLMODTYPE to a display name, icon and color held in one asset's entries list, which
 * the static data property reaches through GlobalSettings. Lookups scan the list in order and take
 * the first entry whose type matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName="Game Data/Shell Mod Data")]
public class ShellModData : ScriptableObject
{
    [Serializable]
    public class ShellModDataEntry
    {
        public SHELLMODTYPE type;
        public string displayName;
        public Sprite icon;
        public Color color;
    }

    public List<ShellModDataEntry> entries;

    public static ShellModData data
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return GlobalSettings.settings.shellModData;
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetDisplayName(SHELLMODTYPE type)
    {
        // Assumes the type has an entry: with none, GetDataEntry returns null and reading
        // displayName throws NullReferenceException.
        return GetDataEntry(type).displayName;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ShellModDataEntry GetDataEntry(SHELLMODTYPE type)
    {
        // Linear scan in list order, so if two entries share a type the earlier one is always the
        // one returned.
        for (int i = 0; i < entries.Count; ++i)
        {
            if (type == entries[i].type)
            {
                return entries[i];
            }
        }
        return null;
    }
}
