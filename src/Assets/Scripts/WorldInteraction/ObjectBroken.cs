using System.Collections.Generic;
using UnityEngine;

// The props broken so far, by scene and name.
public static class ObjectBroken
{
    static readonly HashSet<string> broken = new HashSet<string>();

    static string Key(GameObject obj)
    {
        return obj.scene.name + "/" + obj.name;
    }

    public static void Broken(GameObject obj)
    {
        broken.Add(Key(obj));
    }

    public static bool IsBroken(GameObject obj)
    {
        return broken.Contains(Key(obj));
    }
}
