using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's one save: writes the active CrabFile to its slot's file under Application.persistentDataPath, reads it back,
/// deletes and lists slots, and tells the progress readers when progress data is loaded or changes.
/// </summary>
public class SaveDataMgr
{
    public static readonly SaveDataMgr instance = new SaveDataMgr();

    public static event Action<ProgressData> OnProgressDataLoaded;
    public static event Action<UnlockableData> OnUnlockableDataLoaded;
    public static event Action OnSaveDataFinishedLoad;

    public static string generationLanguageName;

    public const int SLOT_COUNT = 3;

    public static string saveFolder { get { return Application.persistentDataPath + "/Saves"; } }

    public static ProgressData data { get { return CrabFile.current.progressData; } }

    static SaveDataMgr()
    {
        // Readers of a freshly loaded scene read the flags of the active file
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (GameManager.instance != null && CrabFile.current != null) NotifyLoaded(CrabFile.current);
        };
    }

    public static string GetSavePath(int slot)
    {
        return saveFolder + "/crabsave" + slot;
    }

    public static bool SlotExists(int slot)
    {
        return File.Exists(GetSavePath(slot));
    }


    public static void Save(CrabFile file, int slot)
    {
        file.progressData.version = file.VERSION;
        file.locationData.analytics.lastSlotSavedIn = slot;
        file.locationData.analytics.timesSaved++;
        file.locationData.SetDateTime();
        WriteText(GetSavePath(slot), ToJson(file));
    }

    public static CrabFile Load(int slot)
    {
        return SlotExists(slot) ? FromJson(File.ReadAllText(GetSavePath(slot))) : null;
    }

    public static bool Delete(int slot)
    {
        if (!SlotExists(slot)) return false;
        File.Delete(GetSavePath(slot));
        return true;
    }

    /// <summary> Saves the active file to the active slot. </summary>
    public static void SaveGameData()
    {
        Save(CrabFile.current, GameManager.instance.saveSlot);
        // Continue on the title loads the slot saved last
        PlatformCalls.instance.WriteLastSlot("Auto", GetSavePath(GameManager.instance.saveSlot));
    }

    /// <summary> Writes a progress flag into the active file and lets the readers update. </summary>
    public static void SetProgress(Enum flag, bool unlocked)
    {
        data[flag].unlocked = unlocked;
        OnProgressDataLoaded?.Invoke(data);
    }

    public static void NotifyLoaded(CrabFile file)
    {
        OnProgressDataLoaded?.Invoke(file.progressData);
        OnUnlockableDataLoaded?.Invoke(file.unlocks);
        OnSaveDataFinishedLoad?.Invoke();
    }

    // A play time in seconds as h:mm:ss
    public static string GetTimeOfDay(float seconds)
    {
        var t = TimeSpan.FromSeconds(seconds);
        return $"{(int)t.TotalHours}:{t.Minutes:00}:{t.Seconds:00}";
    }

    public static string IndexToKeyString(string index)
    {
        return "SPEECH_" + index;
    }

    // Key-value store for data outside the crab file (controller maps...)
    public static string GetKeyPath(string key)
    {
        return saveFolder + "/" + key + ".json";
    }

    public static void Save<T>(string key, T value)
    {
        WriteText(GetKeyPath(key), JsonConvert.SerializeObject(value, settings));
    }

    public static T Load<T>(string key)
    {
        return File.Exists(GetKeyPath(key)) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(GetKeyPath(key)), settings) : default;
    }

    static void WriteText(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    // As Unity serializes: public and [SerializeField] fields; references to scene objects and assets are not written,
    // the crab file's own data objects are.
    class SaveFields : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                             && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                             && (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && f.DeclaringType == typeof(CrabFile)))
                 .Cast<MemberInfo>().ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms);
            p.Readable = p.Writable = true;
            return p;
        }
    }

    // Data objects are made as Unity makes them, then filled
    class DataObjectConverter : JsonConverter
    {
        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type t)
        {
            return typeof(ScriptableObject).IsAssignableFrom(t);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var so = ScriptableObject.CreateInstance(t);
            serializer.Populate(reader, so);
            return so;
        }
    }

    // Type names written in the save resolve only to the game's own types, plain values and generic collections of them
    class SaveTypesBinder : ISerializationBinder
    {
        readonly DefaultSerializationBinder inner = new DefaultSerializationBinder();

        public Type BindToType(string assemblyName, string typeName)
        {
            var t = inner.BindToType(assemblyName, typeName);
            if (!Allowed(t)) throw new JsonSerializationException("Type not allowed in save data: " + typeName);
            return t;
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            inner.BindToName(serializedType, out assemblyName, out typeName);
        }

        static bool Allowed(Type t)
        {
            if (t.IsArray) return Allowed(t.GetElementType());
            if (t.IsGenericType)
                return (t.Assembly == typeof(SaveDataMgr).Assembly || t.Namespace == "System.Collections.Generic")
                       && t.GetGenericArguments().All(Allowed);
            return t.Assembly == typeof(SaveDataMgr).Assembly || t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                   || (t.IsValueType && t.Namespace == "UnityEngine");
        }
    }

    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new SaveFields(),
        SerializationBinder = new SaveTypesBinder(),
        Converters = { new DataObjectConverter() },
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        Formatting = Formatting.Indented,
    };

    public static string ToJson(CrabFile file)
    {
        return JsonConvert.SerializeObject(file, settings);
    }

    public static CrabFile FromJson(string json)
    {
        var file = ScriptableObject.CreateInstance<CrabFile>();
        JsonConvert.PopulateObject(json, file, settings);
        file.unlocks.RebuildDictionaries();
        // Untyped values come back as long/double: give them their saved types again
        foreach (var key in file.valueTable.Keys.ToList())
        {
            if (file.valueTable[key] is long l) file.valueTable[key] = (int)l;
            else if (file.valueTable[key] is double d) file.valueTable[key] = (float)d;
        }
        return file;
    }
}
