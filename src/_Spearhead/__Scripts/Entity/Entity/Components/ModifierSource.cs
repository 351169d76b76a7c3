using System.Collections.Generic;
using UnityEngine;

public enum ModifierType { KNOCKBACK }
public enum ModifierOperation { ADD }

// A change to one of an entity's values, from source, for a number of physics frames
public class Modifier
{
    public float value, endTime;
    public ModifierOperation operation;
    public object source;

    public Modifier(float value, ModifierOperation operation, int frames, object source)
    {
        this.value = value;
        this.operation = operation;
        this.source = source;
        endTime = Time.time + frames * Time.fixedDeltaTime;
    }
}

// The modifiers on an entity's values; Apply gives a value with the live ones of its type
public class ModifierSource
{
    readonly List<(ModifierType type, Modifier modifier)> modifiers = new List<(ModifierType, Modifier)>();

    public void AddModifier(ModifierType type, Modifier modifier)
    {
        modifiers.Add((type, modifier));
    }

    public float Apply(ModifierType type, float value)
    {
        modifiers.RemoveAll(m => Time.time >= m.modifier.endTime);
        foreach (var m in modifiers)
            if (m.type == type && m.modifier.operation == ModifierOperation.ADD) value += m.modifier.value;
        return value;
    }
}
