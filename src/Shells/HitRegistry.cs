using System;
using System.Collections.Generic;
using System.Linq;

//Listeners of one kind of event, called in the order of their priority (modifiers first)
public class HitRegistry<T>
{
    public enum PRIORITY { MODIFIER, NORMAL, LATE }

    public class Listener
    {
        public Action<T> action;
        public PRIORITY priority;
    }

    public class ListenerList : List<Listener>
    {
        public Listener Find(Action<T> action)
        {
            return Find(l => l.action == action);
        }
    }

    public readonly ListenerList registry = new ListenerList();

    public void Add(Action<T> action, PRIORITY priority = PRIORITY.NORMAL)
    {
        registry.Add(new Listener { action = action, priority = priority });
    }

    public void Remove(Action<T> action)
    {
        registry.RemoveAll(l => l.action == action);
    }

    public void Invoke(T e)
    {
        foreach (var l in registry.OrderBy(l => l.priority).ToList())
            l.action(e);
    }
}

//The player's hit and umami-regen listeners, which worn shells modify
public class PlayerMonoBehaviourActions
{
    public readonly HitRegistry<HitEvent> onSuccessfulHit = new HitRegistry<HitEvent>();
    public readonly HitRegistry<UmamiRegenEvent> onUmamiRegen = new HitRegistry<UmamiRegenEvent>();
}
