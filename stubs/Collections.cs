// Stand-in for the engine's native collections and jobs: plain managed arrays, jobs run at once on the calling thread.
using System;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    // Copies of the struct share one buffer, as copies of a native array share its memory.
    public struct NativeArray<T> : IDisposable where T : struct
    {
        sealed class Buffer { public T[] items; }
        Buffer buffer;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            buffer = new Buffer { items = new T[length] };
        }
        public NativeArray(T[] array, Allocator allocator)
        {
            buffer = new Buffer { items = (T[])array.Clone() };
        }
        public NativeArray(NativeArray<T> other, Allocator allocator)
        {
            buffer = new Buffer { items = other.ToArray() };
        }

        T[] Items => buffer?.items ?? throw new ObjectDisposedException("NativeArray", "The array has been disposed or never created.");
        public T this[int index] { get => Items[index]; set => Items[index] = value; }
        public int Length => buffer?.items?.Length ?? 0;
        public bool IsCreated => buffer?.items != null;
        public T[] ToArray() => (T[])Items.Clone();
        public void Dispose() { if (buffer != null) buffer.items = null; }
    }
}

namespace Unity.Jobs
{
    public interface IJob { void Execute(); }

    public struct JobHandle
    {
        public bool IsCompleted => true;
        public void Complete() { }
    }

    public static class IJobExtensions
    {
        public static JobHandle Schedule<T>(this T job) where T : struct, IJob
        {
            job.Execute();
            return new JobHandle();
        }
    }
}
