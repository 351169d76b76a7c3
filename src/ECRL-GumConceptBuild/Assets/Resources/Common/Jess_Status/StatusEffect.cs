/*
 * Base ScriptableObject for status effects. Apply runs OnApplied on the first application and
 * Stack after that, and Remove drops a target and marks the effect destroyed once no affected
 * entity remains. UpdateTime counts decayTime down for finite effects and, at zero, asks the
 * target's status effect list to remove this effect; ResetDecayTime refills it from
 * totalDecayTime. Subclasses customise behaviour through the virtual hooks rather than these
 * flows.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusEffect : ScriptableObject
{
    public static class Labels
    {
        public const string Unstackable = "Unstackable";
    }

    [SerializeField] string _label;
    /// <summary>
    /// Falls back to the concrete class name when no label was set, so callers never get an empty
    /// label.
    /// </summary>
    public string label { get { return string.IsNullOrEmpty(_label) ? GetType().Name : _label; } }
    public bool countsTowardsInventory = true;
    //While false, re-applying the effect no longer raises its count
    public bool stacksAsCount = true;
    public float floatingTimer;
    public bool decayEarly;
    public int displayCount;
    public float secondsTillDecay { get { return decayTime; } }
    /// <summary>
    /// Rounded up: 1 second at a 0.02 fixed step gives 50 frames, and 1.01 seconds gives 51.
    /// </summary>
    public int frameTillDecay { get { return Mathf.CeilToInt(decayTime / Time.fixedDeltaTime); } }
    public bool finite { get { return decayOverTime; } }

    public StatusEffect() { }

    public StatusEffect(string name, float time = 0.0f, bool finite = true)
    {
        nameValue = name;
        _label = name;
        totalDecayTime = decayTime = time;
        // Only a positive time makes the effect decay; a time of 0 gives an effect that UpdateTime
        // never expires, even with finite true.
        decayOverTime = finite && time > 0.0f;
    }

    public void AssignTime()
    {
        ResetDecayTime();
    }

    public virtual void OnTimeReset(Entity target) { }

    public List<Entity> affectedEntities = new List<Entity>();
    //The entity this effect is on, and that entity as the player
    [System.NonSerialized] public Entity target;
    public Player player { get { return target as Player; } }
    //The effect's ink amount (its shown value)
    public int ink;

    public void InkVariableChange(int value)
    {
        ink = value;
    }

    public virtual bool stackable { get { return false; } }
    
    public override string ToString()
    {
        return nameValue;
    }

    public void Apply(Entity target)
    {

        // applied is not cleared in this class, so every later Apply, on any entity, goes to Stack
        // and does not add that entity to affectedEntities.
        if (applied == false)
        {
            affectedEntities.Add(target);
            OnApplied(target);
            applied = true;
        } else
        {
            Stack(target);
        }
        
        
    }

    public virtual void Stack(Entity target)
    {
        if (stacksAsCount) displayCount++;
    }

    public virtual void Unstack(Entity target)
    {
        
    }

    public void Remove(Entity target)
    {
        if(affectedEntities.Contains(target))
            affectedEntities.Remove(target);
        // Destroy only sets the destroyed flag; OnRemoved still runs afterward, even for a target
        // that was not in the list.
        if (affectedEntities.Count <= 0)
        {
            Destroy();
        }
        OnRemoved(target);
    }

    public virtual void SubscribeToEvents() { }
    public virtual void UnsubscribeFromEvents() { }

    public virtual void OnApplied(Entity target) { }
    public virtual void OnRemoved(Entity target) { }
    public virtual void UpdateEffect(Entity target) { }

    public void InstantiateParticle(Entity target, GameObject particleSystemGO)
    {
        GameObject particleSystemInstance = UnityEngine.Object.Instantiate(particleSystemGO);
        particleSystemInstance.transform.parent = target.gameObject.transform;
        // Setting transform.parent keeps the instance's world position; each call replaces
        // particleSystem with the newest instance.
        particleSystem = particleSystemInstance.GetComponent<ParticleSystem>();
    }
    public virtual void UpdateTime(Entity target)
    {
        if(decayOverTime == true)
        {
            decayTime -= Time.deltaTime;
            if(decayTime <= 0)
            {
                // Removal goes through the target's status effect list rather than calling Remove
                // directly.
                target.statusEffects.RemoveStatusEffect(this);
            }
        }
    }

    public virtual void ResetDecayTime()
    {
        
        if (decayOverTime == true)
        {
            decayTime = totalDecayTime;
        }
    }

    public void Destroy()
    {
        destroyed = true;
    }

    public float percentageRemaining {
        get
        {
            // With totalDecayTime 0 this is 0/0, which gives NaN for a float.
            return decayTime / totalDecayTime;
        }
    }

    public bool destroyed;
    public bool decayOverTime;
    public float totalDecayTime, decayTime;
    public ParticleSystem particleSystem;

    public string nameValue;
    public bool applied;
}
