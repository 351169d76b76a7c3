// Stand-in for the FMOD Studio API (namespaces FMOD, FMOD.Studio): RESULT, ChannelGroup, DSP, EventInstance, EventDescription, Bus, VCA, Studio System — an in-memory audio system, no sound is made.
using System.Collections.Generic;
using System.Linq;
using IntPtr = System.IntPtr;

namespace FMOD
{
    public enum RESULT { OK = 0, ERR_INVALID_HANDLE = 30, ERR_INVALID_PARAM = 31, ERR_EVENT_NOTFOUND = 74 }

    public struct VECTOR { public float x, y, z; }

    public struct ATTRIBUTES_3D { public VECTOR position, forward, up; }

    public enum DSP_SFXREVERB { DECAYTIME, EARLYDELAY, LATEDELAY, HFREFERENCE, HFDECAYRATIO, DIFFUSION, DENSITY, LOWSHELFFREQUENCY, LOWSHELFGAIN, HIGHCUT, EARLYLATEMIX, WETLEVEL, DRYLEVEL }

    public struct ChannelGroup
    {
        internal string owner;
        public RESULT getDSP(int index, out DSP dsp)
        {
            // Any non-negative index yields a DSP keyed by the bus path and the index, so each
            // group from one bus shares its settings. FMOD returns ERR_INVALID_PARAM for an index
            // past the group's DSP count.
            dsp = owner == null || index < 0 ? default : new DSP { key = owner + "#" + index };
            return owner == null ? RESULT.ERR_INVALID_HANDLE : index < 0 ? RESULT.ERR_INVALID_PARAM : RESULT.OK;
        }
    }

    public struct DSP
    {
        internal string key;
        internal class State { public bool bypass; public readonly Dictionary<int, float> floats = new Dictionary<int, float>(); }
        static readonly Dictionary<string, State> s_States = new Dictionary<string, State>();
        State Get() { if (!s_States.TryGetValue(key, out var s)) s_States[key] = s = new State(); return s; }

        public RESULT setBypass(bool bypass) { if (key == null) return RESULT.ERR_INVALID_HANDLE; Get().bypass = bypass; return RESULT.OK; }
        public RESULT setParameterFloat(int index, float value) { if (key == null) return RESULT.ERR_INVALID_HANDLE; Get().floats[index] = value; return RESULT.OK; }
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    [global::System.Flags]
    public enum EVENT_CALLBACK_TYPE : uint { DESTROYED = 0x2, STARTED = 0x8, STOPPED = 0x20, TIMELINE_MARKER = 0x800, ALL = 0xFFFFFFFF }

    // Older FMOD integrations spell the callback mask as its own type; same bits as EVENT_CALLBACK_TYPE.
    [global::System.Flags]
    public enum EVENT_CALLBACK_MASK : uint { DESTROYED = 0x2, STARTED = 0x8, STOPPED = 0x20, TIMELINE_MARKER = 0x800, ALL = 0xFFFFFFFF }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct TIMELINE_MARKER_PROPERTIES { public string name; }

    // The in-memory state behind the handles: events, parameters (global and per instance), 3D-ness learnt from use.
    internal static class StudioState
    {
        internal class Instance
        {
            public string path;
            public bool playing, paused, released;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public EVENT_CALLBACK callback;
            public EVENT_CALLBACK_TYPE mask;
            public IntPtr userData;
            public UnityEngine.Transform attachedTo;
            public ATTRIBUTES_3D attributes;
            public float pitch = 1f, volume = 1f;
        }

        internal static readonly Dictionary<IntPtr, Instance> instances = new Dictionary<IntPtr, Instance>();
        internal static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();
        internal static readonly Dictionary<string, List<string>> labels = new Dictionary<string, List<string>>();
        internal static readonly HashSet<string> events3D = new HashSet<string>();
        internal static readonly List<string> loadedBanks = new List<string> { "Master", "Master.strings" };
        static readonly LinkedList<IntPtr> s_ReleasedPlaying = new LinkedList<IntPtr>();
        const int MaxReleasedPlaying = 1024;
        static long s_Next = 1;

        internal static EventInstance Create(string path)
        {
            if (string.IsNullOrEmpty(path)) return default;
            var handle = new IntPtr(s_Next++);
            instances[handle] = new Instance { path = path };
            return new EventInstance(handle);
        }

        internal static float LabelValue(string parameter, string label)
        {
            if (!labels.TryGetValue(parameter, out var list)) labels[parameter] = list = new List<string>();
            int i = list.IndexOf(label);
            if (i < 0) { list.Add(label); i = list.Count - 1; }
            return i;
        }

        internal static void Fire(IntPtr handle, Instance inst, EVENT_CALLBACK_TYPE type)
        {
            if (inst.callback != null && (inst.mask & type) != 0) inst.callback(type, handle, IntPtr.Zero);
        }

        internal static void Stopped(IntPtr handle, Instance inst)
        {
            if (!inst.playing) return;
            inst.playing = false;
            s_ReleasedPlaying.Remove(handle);
            Fire(handle, inst, EVENT_CALLBACK_TYPE.STOPPED);
            if (inst.released) Destroy(handle, inst);
        }

        internal static void Released(IntPtr handle, Instance inst)
        {
            inst.released = true;
            if (!inst.playing) { Destroy(handle, inst); return; }
            // A released event that keeps playing ends with its sound; with no sound here, the oldest ones are let go.
            s_ReleasedPlaying.AddLast(handle);
            while (s_ReleasedPlaying.Count > MaxReleasedPlaying)
            {
                var old = s_ReleasedPlaying.First.Value;
                s_ReleasedPlaying.RemoveFirst();
                if (instances.TryGetValue(old, out var o)) Stopped(old, o);
            }
        }

        static void Destroy(IntPtr handle, Instance inst)
        {
            if (!instances.Remove(handle)) return;
            Fire(handle, inst, EVENT_CALLBACK_TYPE.DESTROYED);
        }
    }

    public struct EventInstance
    {
        public IntPtr handle;
        public EventInstance(IntPtr ptr) { handle = ptr; }

        StudioState.Instance Get() => StudioState.instances.TryGetValue(handle, out var i) ? i : null;

        public bool isValid() => StudioState.instances.ContainsKey(handle);

        public RESULT start()
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            // Marks the instance playing and fires STARTED inside start(). FMOD instead passes
            // through STARTING and calls callbacks later, during a Studio update.
            i.playing = true;
            StudioState.Fire(handle, i, EVENT_CALLBACK_TYPE.STARTED);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            // The stop mode is ignored, so ALLOWFADEOUT also stops at once and fires STOPPED here.
            // In FMOD a fade-out first reports STOPPING.
            StudioState.Stopped(handle, i);
            return RESULT.OK;
        }

        public RESULT release()
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            // An instance that is not playing is destroyed and gets DESTROYED right away. FMOD
            // frees a released instance on a later Studio update.
            if (!i.released) StudioState.Released(handle, i);
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            // Any non-empty name is stored, where FMOD returns ERR_EVENT_NOTFOUND for a parameter
            // the event does not define.
            i.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT setParameterByNameWithLabel(string name, string label, bool ignoreseekspeed = false)
            => setParameterByName(name, StudioState.LabelValue(name ?? "", label ?? ""), ignoreseekspeed);

        public RESULT getParameterByName(string name, out float value) => getParameterByName(name, out value, out _);
        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            var i = Get();
            value = 0f;
            // A name never set reads as 0 with OK, where FMOD returns ERR_EVENT_NOTFOUND. The
            // final value is just the set value, with no automation or modulation as in FMOD.
            if (i != null && name != null) i.parameters.TryGetValue(name, out value);
            finalvalue = value;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            var i = Get();
            // Only PLAYING or STOPPED is ever reported, never STARTING, STOPPING or SUSTAINING,
            // and pausing does not change it.
            state = i != null && i.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // Placing an instance in the world makes its event 3D.
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.attributes = attributes;
            StudioState.events3D.Add(i.path);
            return RESULT.OK;
        }

        public RESULT setPitch(float pitch)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.pitch = pitch;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.volume = volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            var i = Get();
            paused = i != null && i.paused;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.callback = callback;
            i.mask = callback == null ? 0 : callbackmask;
            return RESULT.OK;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_MASK callbackmask) => setCallback(callback, (EVENT_CALLBACK_TYPE)callbackmask);

        public RESULT setUserData(IntPtr userdata)
        {
            var i = Get();
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.userData = userdata;
            return RESULT.OK;
        }

        public RESULT getUserData(out IntPtr userdata)
        {
            var i = Get();
            userdata = i?.userData ?? IntPtr.Zero;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct EventDescription
    {
        internal string path;
        /// <summary>
        /// Any non-empty path counts as a valid event here, whether or not a bank defines it.
        /// </summary>
        public bool isValid() => !string.IsNullOrEmpty(path);

        // An event counts as 3D once it has been placed in the world (attached or played at a position).
        public RESULT is3D(out bool is3D)
        {
            is3D = isValid() && StudioState.events3D.Contains(path);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT createInstance(out EventInstance instance)
        {
            instance = StudioState.Create(path);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getInstanceList(out EventInstance[] array)
        {
            string p = path;
            array = StudioState.instances.Where(i => i.Value.path == p).Select(i => new EventInstance(i.Key)).ToArray();
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct Bus
    {
        internal string path;
        static readonly Dictionary<string, float> s_Volumes = new Dictionary<string, float>();

        public bool isValid() => !string.IsNullOrEmpty(path);
        public RESULT setVolume(float volume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            s_Volumes[path] = volume;
            return RESULT.OK;
        }
        public RESULT getChannelGroup(out ChannelGroup group)
        {
            group = isValid() ? new ChannelGroup { owner = path } : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct VCA
    {
        internal string path;
        static readonly Dictionary<string, float> s_Volumes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Muted = new HashSet<string>();

        // A new world starts with every VCA at full volume, unmuted.
        internal static void ResetAll()
        {
            s_Volumes.Clear();
            s_Muted.Clear();
        }

        public bool isValid() => !string.IsNullOrEmpty(path);
        public RESULT setVolume(float volume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            s_Volumes[path] = volume;
            return RESULT.OK;
        }
        public RESULT getVolume(out float volume)
        {
            volume = 1f;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (s_Volumes.TryGetValue(path, out var v)) volume = v;
            return RESULT.OK;
        }
        public RESULT setMute(bool mute)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (mute) s_Muted.Add(path); else s_Muted.Remove(path);
            return RESULT.OK;
        }
        public RESULT getMute(out bool mute)
        {
            mute = isValid() && s_Muted.Contains(path);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    // The Studio system: global parameters and the loaded banks.
    public struct System
    {
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            StudioState.globalParameters[name] = value;
            return RESULT.OK;
        }

        public RESULT setParameterByNameWithLabel(string name, string label, bool ignoreseekspeed = false)
            => setParameterByName(name, StudioState.LabelValue(name ?? "", label ?? ""), ignoreseekspeed);

        public RESULT getParameterByName(string name, out float value) => getParameterByName(name, out value, out _);
        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            value = 0f;
            if (name != null) StudioState.globalParameters.TryGetValue(name, out value);
            finalvalue = value;
            return RESULT.OK;
        }

        public RESULT getBankCount(out int count)
        {
            // Counts the entries of loadedBanks, which start as two names, not banks actually
            // loaded as in FMOD.
            count = StudioState.loadedBanks.Count;
            return RESULT.OK;
        }
    }
}
