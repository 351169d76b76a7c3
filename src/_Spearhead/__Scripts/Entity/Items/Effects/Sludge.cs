/*
 * Base for effects from standing in sludge, carrying a depth that the owner reads into
 * sludgeDepth. On apply it caches the target as a Character and as a Player and adds the sludged
 * governor stat, and removal takes the stat away again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sludge : StatusEffect
{
    public enum SLUDGEDEPTH { Shallow, Deep }
    public SLUDGEDEPTH depth;

    public Player p;
    public Character c;

    public bool readyToRemove;
    // The tint each depth of sludge gives whoever stands in it
    public Color[] depthColors = new Color[2];
    public float gunkPerSecond;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        c = target as Character;
        p = target as Player;

        // Only a Player target gets the stat on its player reference, and the Character call below
        // runs for every target.
        p?.governor.AddStat("sludged", 1);
        c.governor.AddStat("sludged", 1);
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);

        p?.governor.RemoveStat("sludged", 1);
        c.governor.RemoveStat("sludged", 1);
    }

    public override void Stack(Entity target)
    {
        base.Stack(target);
    }

    /// <summary>
    /// The base multipliers are 0; GunkEffect overrides both.
    /// </summary>
    public virtual float speedMultiplier
    {
        get
        {
            return 0.0f;
        }
    }

    public virtual float jumpMultiplier
    {
        get
        {
            return 0.0f;
        }
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);

    }
}
