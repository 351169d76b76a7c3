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
        /// <summary>
        /// The allocator is ignored, and the items live in a managed array.
        /// </summary>
        public NativeArray(int length, Allocator allocator) { items = new T[length]; }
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
        public int length => transforms == null ? 0 : transforms.Length;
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
            // Runs Execute for each non-null transform at once, in order, on the calling thread,
            // ignoring dependsOn. Unity schedules the work onto worker threads.
            for (int i = 0; i < transforms.length; i++)
                if (transforms[i] != null) jobData.Execute(i, new TransformAccess(transforms[i]));
            return default;
        }
    }
}
