// Stand-in for Unity.Collections / Unity.Jobs / UnityEngine.Jobs: NativeArray over a managed array, and jobs that run at once on Schedule.
using System;
using UnityEngine;

namespace Unity.Collections
{
    public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4 }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] items;
        public NativeArray(int length, Allocator allocator) { items = new T[length]; }
        public int Length => items == null ? 0 : items.Length;
        public bool IsCreated => items != null;
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public void Dispose() { items = null; }
    }
}

namespace Unity.Jobs
{
    // Jobs here run when scheduled, so a handle is always complete.
    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
    }
}

namespace UnityEngine
{
    // Casts run when scheduled (see JobHandle).
    public struct RaycastCommand
    {
        public Vector3 from, direction;
        public float distance;
        public int layerMask, maxHits;
        public RaycastCommand(Vector3 from, Vector3 direction, float distance = float.MaxValue, int layerMask = Physics.DefaultRaycastLayers, int maxHits = 1)
        { this.from = from; this.direction = direction; this.distance = distance; this.layerMask = layerMask; this.maxHits = maxHits; }

        public static Unity.Jobs.JobHandle ScheduleBatch(Unity.Collections.NativeArray<RaycastCommand> commands, Unity.Collections.NativeArray<RaycastHit> results, int minCommandsPerJob, Unity.Jobs.JobHandle dependsOn = default)
        {
            for (int i = 0; i < commands.Length; i++)
            {
                RaycastCommand c = commands[i];
                Physics.Raycast(c.from, c.direction, out RaycastHit hit, c.distance, c.layerMask);
                results[i] = hit;
            }
            return default;
        }
    }
}

namespace UnityEngine.Jobs
{
    public struct TransformAccess
    {
        private readonly Transform transform;
        internal TransformAccess(Transform transform) { this.transform = transform; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public struct TransformAccessArray : IDisposable
    {
        private Transform[] transforms;
        public TransformAccessArray(Transform[] transforms) { this.transforms = (Transform[])transforms.Clone(); }
        public int length => transforms == null ? 0 : transforms.Length;
        public bool isCreated => transforms != null;
        public Transform this[int index] { get => transforms[index]; set => transforms[index] = value; }
        public void Dispose() { transforms = null; }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        public static Unity.Jobs.JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, Unity.Jobs.JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
                if (transforms[i] != null) jobData.Execute(i, new TransformAccess(transforms[i]));
            return default;
        }
    }
}
