// Stand-in for the Unity engine (UnityEngine.SceneManagement): there are no scene files; a scene is built by the code
// that the program's start registers under its name (Engine.AddScene), and an unregistered scene loads empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneManager.Data Data { get { var h = m_Handle; return SceneManager.s_Scenes.FirstOrDefault(s => s.handle == h); } }
        public int handle => m_Handle;
        public string name => Data?.name;
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, whereas Unity gives the
        /// scene asset's own path.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;
        public bool IsValid() => Data != null;
        /// <summary>
        /// This returns roots for any handle, unlike Unity, which throws an ArgumentException when
        /// the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { var h = m_Handle; return Engine.Objects.OfType<GameObject>().Where(g => g.transform.parent == null && g.m_SceneHandle == h).ToArray(); }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal class Data { public int handle, buildIndex; public string name; public bool loaded; }
        internal static readonly List<(string name, Action build)> s_Builders = new List<(string, Action)>();
        internal static readonly List<Data> s_Scenes = new List<Data>();
        static readonly List<(AsyncOperation op, Action act)> s_Pending = new List<(AsyncOperation, Action)>();
        static int s_NextHandle = 1, s_Active, s_Loading, s_DontDestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static int LoadingHandle => s_Loading;
        internal static int DontDestroyHandle
        {
            get
            {
                if (s_DontDestroy == 0) { s_DontDestroy = s_NextHandle++; s_Scenes.Add(new Data { handle = s_DontDestroy, buildIndex = -1, name = "DontDestroyOnLoad", loaded = true }); }
                return s_DontDestroy;
            }
        }
        internal static int ForNewObjects()
        {
            if (s_Loading != 0) return s_Loading;
            if (s_Active == 0) s_Active = New("Untitled", -1).handle;
            return s_Active;
        }
        static Data New(string name, int index)
        {
            var d = new Data { handle = s_NextHandle++, name = name, buildIndex = index, loaded = true };
            s_Scenes.Add(d);
            return d;
        }
        internal static void ResetAll() { s_Scenes.Clear(); s_Pending.Clear(); s_Builders.Clear(); s_Active = s_Loading = s_DontDestroy = 0; }

        public static int sceneCount => s_Scenes.Count(s => s.handle != s_DontDestroy);
        public static Scene GetActiveScene() => new Scene(ForNewObjects());
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var old = GetActiveScene();
            s_Active = scene.handle;
            Raise(activeSceneChanged, h => h(old, scene));
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes.Where(s => s.handle != s_DontDestroy).ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(s => s.name == name)?.handle ?? 0);
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Engine.MoveToScene(go, scene.handle);

        static string NameOf(int index) => index >= 0 && index < s_Builders.Count ? s_Builders[index].name : null;
        public static void LoadScene(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static void LoadScene(int index) => LoadSceneAsync(NameOf(index), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(NameOf(index), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (name == null) { Debug.LogError("Scene couldn't be loaded: not in the build."); return null; }
            s_Pending.Add((op, () => Load(name, mode)));
            return op;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Scenes.Where(s => s.handle != s_DontDestroy && s.loaded).ToArray()) Unload(s);
            var index = s_Builders.FindIndex(b => b.name == name || b.name.EndsWith("/" + name));
            var data = New(name, index);
            s_Loading = data.handle;
            try { if (index >= 0) s_Builders[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Loading = 0; }
            var scene = new Scene(data.handle);
            foreach (var root in scene.GetRootGameObjects()) Engine.UpdateActivation(root);
            if (mode == LoadSceneMode.Single) { s_Active = data.handle; Time.LevelLoaded(); }
            Raise(sceneLoaded, h => h(scene, mode));
        }

        static void Unload(Data d)
        {
            foreach (var root in new Scene(d.handle).GetRootGameObjects()) Engine.DestroyNow(root);
            d.loaded = false;
            s_Scenes.Remove(d);
            if (s_Active == d.handle) s_Active = 0;
            Raise(sceneUnloaded, h => h(new Scene(d.handle)));
        }

        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = scene.Data;
            // Nothing stops the last loaded scene from being unloaded here, while Unity refuses
            // that and returns null.
            if (d == null) return null;
            var op = new AsyncOperation();
            s_Pending.Add((op, () => Unload(d)));
            return op;
        }

        // As Unity does, a listener that throws is logged and the others still run.
        static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (T h in handlers.GetInvocationList())
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ProcessPending()
        {
            // Each released load or unload runs to completion within this single call, whereas
            // Unity spreads the work over several frames.
            foreach (var p in s_Pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                s_Pending.Remove(p);
                p.act();
                p.op.Finish();
            }
        }
    }
}
