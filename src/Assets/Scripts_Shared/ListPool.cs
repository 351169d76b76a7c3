using System.Collections.Generic;

// Lists kept for reuse: Get hands out an empty one, Reclaim takes it back.
public static class ListPool<T>
{
    static readonly Stack<List<T>> pool = new Stack<List<T>>();

    public static void Get(out List<T> list, int capacity = 0, bool reserve = false)
    {
        list = pool.Count > 0 ? pool.Pop() : new List<T>(capacity);
        if (reserve && list.Capacity < capacity) list.Capacity = capacity;
    }

    public static void Reclaim(ref List<T> list)
    {
        list.Clear();
        pool.Push(list);
        list = null;
    }
}
