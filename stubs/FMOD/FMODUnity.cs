// Stand-in for the FMOD for Unity integration (FMODUnity: RuntimeManager, EventReference, StudioEventEmitter, StudioListener) — in-memory, no sound is made.
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
        public bool IsNull => string.IsNullOrEmpty(Path);
        public override string ToString() => Path ?? "";
    }

    public static class RuntimeUtils
    {
        public static FMOD.VECTOR ToFMODVector(this Vector3 vec) => new FMOD.VECTOR { x = vec.x, y = vec.y, z = vec.z };

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 pos) => new FMOD.ATTRIBUTES_3D
        {
            position = pos.ToFMODVector(), forward = Vector3.forward.ToFMODVector(), up = Vector3.up.ToFMODVector()
        };
    }

    public static class RuntimeManager
    {
        internal struct OneShot { public string path; public Vector3 position; public float volume; public GameObject attachedTo; public float time; }
        internal static readonly List<OneShot> s_OneShots = new List<OneShot>();
        const int MaxOneShots = 256;

        public static float InitializationTime;

        public static FMOD.Studio.System StudioSystem => new FMOD.Studio.System();

        public static EventInstance CreateInstance(string path) => StudioState.Create(path);
        public static EventInstance CreateInstance(EventReference eventReference) => StudioState.Create(eventReference.Path);

        /// <summary>
        /// Any non-empty path gives a valid description and instance, where RuntimeManager in FMOD
        /// for Unity throws EventNotFoundException for an event not in the loaded banks.
        /// </summary>
        public static EventDescription GetEventDescription(string path) => new EventDescription { path = string.IsNullOrEmpty(path) ? null : path };

        public static Bus GetBus(string path) => new Bus { path = string.IsNullOrEmpty(path) ? null : path };
        public static VCA GetVCA(string path) => new VCA { path = string.IsNullOrEmpty(path) ? null : path };

        /// <summary>
        /// One-shots are only recorded (the last 256 kept), with no EventInstance, callbacks or
        /// entry in getInstanceList, unlike FMOD, which creates, starts and releases an instance.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default) => Record(path, position, 1f, null);
        public static void PlayOneShot(string path, Vector3 position, float volume) => Record(path, position, volume, null);
        public static void PlayOneShot(EventReference eventReference, Vector3 position = default) => Record(eventReference.Path, position, 1f, null);

        public static void PlayOneShotAttached(string path, GameObject gameObject) => Record(path, gameObject ? gameObject.transform.position : default, 1f, gameObject);

        static void Record(string path, Vector3 position, float volume, GameObject attachedTo)
        {
            if (string.IsNullOrEmpty(path)) return;
            if (attachedTo || position != default) StudioState.events3D.Add(path);
            s_OneShots.Add(new OneShot { path = path, position = position, volume = volume, attachedTo = attachedTo, time = Time.time });
            if (s_OneShots.Count > MaxOneShots) s_OneShots.RemoveAt(0);
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody = null)
        {
            if (!StudioState.instances.TryGetValue(instance.handle, out var i)) return;
            // Only the transform is stored. The instance's 3D attributes are not updated from it
            // each frame as in FMOD for Unity.
            i.attachedTo = transform;
            if (transform) StudioState.events3D.Add(i.path);
        }

        public static void DetachInstanceFromGameObject(EventInstance instance)
        {
            if (StudioState.instances.TryGetValue(instance.handle, out var i)) i.attachedTo = null;
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        [System.NonSerialized] EventInstance instance;

        public EventInstance EventInstance => instance;

        // Resets the global parameters the emitters and the game have set on the Studio system.
        public static void ClearGlobalValueStates() => StudioState.globalParameters.Clear();

        public void Play()
        {
            if (EventReference.IsNull) return;
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(EventReference);
                RuntimeManager.AttachInstanceToGameObject(instance, transform);
            }
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid()) instance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        void OnDestroy()
        {
            if (!instance.isValid()) return;
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
        }
    }

    public class StudioListener : MonoBehaviour
    {
        public static StudioListener instance;

        void Awake() => instance = this;
        void OnDestroy() { if (instance == this) instance = null; }
    }
}
