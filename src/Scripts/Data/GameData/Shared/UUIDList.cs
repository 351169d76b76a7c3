/*
 * Keeps a project-wide list of uuid strings so that objects carrying a SaveStateID can each claim
 * a unique one. TryRegister adds a new uuid; for a known one it checks whether a different active
 * object already bears that uuid as its name, and destroys the newcomer if so. TryUnregister drops
 * a uuid from the list.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName="Meta Data/UUID List")]
public class UUIDList : ScriptableObject
{
    [ReadOnly, InfoBox("DON'T FUCKING TOUCH THIS",EInfoBoxType.Warning)]
    public List<string> AllUuids;
    public static UUIDList _instance;
    public static UUIDList MainList
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _instance;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryRegister(SaveStateID id)
    {
        string uuid = id.uuid;
        // A known uuid with no other object named by it, or only this same object, still counts as
        // registered. GameObject.Find searches active objects by name only.
        if (AllUuids.Contains(uuid))
        {
            GameObject imposter = GameObject.Find(uuid);
            
            if (imposter && imposter != id.gameObject)
            {
                GameObject.Destroy(id.gameObject);
                id.Log($"<color=red>DUPLICATE UUID {uuid} RemOV3D</color>");
                return false;
            }
        }
        else
        {
            AllUuids.Add(uuid);
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TryUnregister(SaveStateID id)
    {
        string uuid = id.uuid;
        EditorSafety.SetAndRegisterObjectAsDirty(this);
        AllUuids.Remove(uuid);
    }
}
