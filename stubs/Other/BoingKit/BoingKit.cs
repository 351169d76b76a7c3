// Stand-in for Boing Kit (BoingKit.BoingBones, BoingKit.BoingReactorProperties, BoingWork.Params): springy bones keep their rest pose and go back to it on reset; no spring is simulated.
using System.Collections.Generic;
using UnityEngine;

namespace BoingWork
{
    [System.Serializable]
    public struct Params { }
}

namespace BoingKit
{
    public class BoingBones : MonoBehaviour
    {
        [System.Serializable]
        public class Settings { public float Delay; }

        public Settings settings = new Settings();
        [System.NonSerialized] readonly List<(Transform bone, Vector3 position, Quaternion rotation)> rest = new List<(Transform, Vector3, Quaternion)>();

        void Awake() => CaptureRest();

        void CaptureRest()
        {
            rest.Clear();
            foreach (var t in GetComponentsInChildren<Transform>(true))
                if (t != transform) rest.Add((t, t.localPosition, t.localRotation));
        }

        // Puts every bone back in its rest pose; with `reinitialize`, the current pose becomes the rest pose instead.
        public void ResetBones(bool reinitialize)
        {
            if (reinitialize || rest.Count == 0) { CaptureRest(); return; }
            foreach (var (bone, position, rotation) in rest)
                if (bone != null) { bone.localPosition = position; bone.localRotation = rotation; }
        }
    }

    public class BoingReactorProperties : MonoBehaviour
    {
        public void SetEnabled(bool enable) => enabled = enable;
    }
}
