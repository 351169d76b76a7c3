/*
 * Awake publishes the latest instance statically. KillAllActiveSummons makes each non-null summon
 * not already dead die, then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SummonManager : MonoBehaviour
{
    public static SummonManager instance;
    public List<Entity> activeSummons = new List<Entity>();

    public void Awake()
    {
        instance = this;
    }

    public void KillAllActiveSummons()
    {
        foreach (Entity summon in activeSummons)
            if (summon != null && !summon.dead)
                summon.Die(null);
        activeSummons.Clear();
    }
}
