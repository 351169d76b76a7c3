using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class EnumerableExtensions
{
    // Adds the entry, or overwrites the value of an existing key.
    public static void TryAddOrChange<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }

    // A new set holding the items (a copy that can be iterated while the source changes).
    public static HashSet<T> setify<T>(this IEnumerable<T> items)
    {
        return items == null ? new HashSet<T>() : new HashSet<T>(items);
    }

    public static string ToArrayString<T>(this IEnumerable<T> items, string start = "[", string separator = ", ", string end = "]")
    {
        StringBuilder text = new StringBuilder(start);
        if (items != null)
        {
            bool first = true;
            foreach (T item in items)
            {
                if (!first)
                    text.Append(separator);
                text.Append(item == null ? "null" : item.ToString());
                first = false;
            }
        }
        text.Append(end);
        return text.ToString();
    }

    // Removes a random item from the list and returns it.
    public static T ExtractRandomItem<T>(this List<T> list)
    {
        int index = Random.Range(0, list.Count);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    // The last item of the list, or the default when it is empty.
    public static T PeekTail<T>(this List<T> list)
    {
        return list.Count > 0 ? list[list.Count - 1] : default;
    }

    // Moves the item at oldIndex to newIndex, shifting the items between.
    public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
    {
        if (oldIndex == newIndex)
            return;
        T item = list[oldIndex];
        list.RemoveAt(oldIndex);
        list.Insert(newIndex, item);
    }
}
