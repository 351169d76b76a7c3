// Stand-in for More Effective Coroutines (MEC.Timing): IEnumerator<float> coroutines run each frame on a hidden object; the yielded float is the time to resume at.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly int id;
        internal CoroutineHandle(int id) { this.id = id; }
    }

    public class Timing : MonoBehaviour
    {
        sealed class Routine { public int id; public IEnumerator<float> body; public GameObject link; public bool linked; public float resumeAt; public Routine after; }

        static Timing s_Runner;
        static readonly List<Routine> s_Routines = new List<Routine>();
        static int s_NextId = 1;

        public static float LocalTime => Time.time;
        public static float WaitForSeconds(float waitTime) => LocalTime + (float.IsNaN(waitTime) ? 0f : waitTime);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, GameObject gameObj) => Start(coroutine, gameObj, gameObj != null, null);

        public static CoroutineHandle CallDelayed(float delay, System.Action action, GameObject gameObj) => RunCoroutine(Delayed(delay, action), gameObj);
        static IEnumerator<float> Delayed(float delay, System.Action action) { yield return WaitForSeconds(delay); action(); }

        public static int KillCoroutines(GameObject gameObj) => s_Routines.RemoveAll(r => r.linked && r.link == gameObj);

        static CoroutineHandle Start(IEnumerator<float> coroutine, GameObject link, bool linked, Routine after)
        {
            if (coroutine == null) return default;
            if (s_Runner == null)
            {
                var go = new GameObject("Timing Controller") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Timing>();
            }
            var r = new Routine { id = s_NextId++, body = coroutine, link = link, linked = linked, resumeAt = float.NegativeInfinity, after = after };
            s_Routines.Add(r);
            // MEC runs a new coroutine's first step at once.
            if (after == null) Step(r);
            return new CoroutineHandle(r.id);
        }

        // Runs one step; false once the coroutine has ended.
        static bool Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (System.Exception e) { Debug.LogException(e); more = false; }
            if (!more) { s_Routines.Remove(r); return false; }
            r.resumeAt = float.IsNaN(r.body.Current) ? float.NegativeInfinity : r.body.Current;
            return true;
        }

        void Update()
        {
            foreach (var r in s_Routines.ToArray())
            {
                if (!s_Routines.Contains(r)) continue;
                if (r.linked)
                {
                    if (r.link == null) { s_Routines.Remove(r); continue; }
                    if (!r.link.activeInHierarchy) continue;
                }
                if (r.after != null) { if (s_Routines.Contains(r.after)) continue; r.after = null; }
                if (LocalTime < r.resumeAt) continue;
                Step(r);
            }
        }
    }
}
