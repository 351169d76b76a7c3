// Stand-in for Feel (MoreMountains.Feedbacks.MMCameraShakeEvent, MoreMountains.Tools.MMMaths and MMSoundManager): the shake event reaches its listeners, the maths is real, sounds played are recorded; no sound is made.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public static class MMCameraShakeEvent
    {
        public delegate void Delegate(float duration, float amplitude, float frequency, float amplitudeX, float amplitudeY, float amplitudeZ, bool infinite, bool useUnscaledTime);
        static event Delegate OnEvent;

        public static void Trigger(float duration, float amplitude, float frequency, float amplitudeX, float amplitudeY, float amplitudeZ = 0f, bool infinite = false, bool useUnscaledTime = false)
            => OnEvent?.Invoke(duration, amplitude, frequency, amplitudeX, amplitudeY, amplitudeZ, infinite, useUnscaledTime);
    }
}

namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        // Nearest point to `point` on the segment from `segmentStart` to `segmentEnd`; `t` is where it lies (0 at the start, 1 at the end).
        public static Vector3 ProjectOntoSegment(Vector3 point, Vector3 segmentStart, Vector3 segmentEnd, out float t)
        {
            Vector3 segment = segmentEnd - segmentStart;
            float lengthSq = segment.sqrMagnitude;
            t = lengthSq > 0f ? Mathf.Clamp01(Vector3.Dot(point - segmentStart, segment) / lengthSq) : 0f;
            return segmentStart + segment * t;
        }

        // The velocity after bouncing off a surface with the given normal.
        public static Vector3 Vector3Bounce(Vector3 velocity, Vector3 normal) => Vector3.Reflect(velocity, normal.normalized);
    }

    public class MMSoundManager : MonoBehaviour
    {
        static MMSoundManager s_Instance;
        [System.NonSerialized] internal readonly List<(Vector3 location, object sound, object options)> played = new List<(Vector3, object, object)>();

        public static MMSoundManager Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = FindObjectOfType<MMSoundManager>();
                if (s_Instance == null) s_Instance = new GameObject("MMSoundManager").AddComponent<MMSoundManager>();
                return s_Instance;
            }
        }

        public void PlayAtLocation<TSound, TOptions>(Vector3 location, TSound sound, TOptions options)
        {
            played.Add((location, sound, options));
            if (played.Count > 256) played.RemoveAt(0);
        }
    }
}
