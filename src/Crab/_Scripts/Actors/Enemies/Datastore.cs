/*
 * On first use, Instance loads the Resources asset "Datastore", or creates an empty in-memory one
 * when none exists, and keeps it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Tables of attack values shared by the hitboxes that use hitbox data, looked up by name
[CreateAssetMenu]
public class Datastore : ScriptableObject
{
    [Serializable]
    public class Table<T>
    {
        public string name;
        public T[] value;
    }

    static Datastore _instance;

    public static Datastore Instance
    {
        get
        {
            if (_instance == null)
                _instance = Resources.Load<Datastore>("Datastore") ?? CreateInstance<Datastore>();
            return _instance;
        }
    }

    public List<Table<int>> ints = new List<Table<int>>();
    public List<Table<float>> floats = new List<Table<float>>();

    /// <summary>
    /// Linear search by exact name: the first table with that name wins, and null comes back when
    /// none matches.
    /// </summary>
    public Table<int> GetInt(string name)
    {
        return ints.Find(t => t.name == name);
    }

    public Table<float> GetFloat(string name)
    {
        return floats.Find(t => t.name == name);
    }
}
