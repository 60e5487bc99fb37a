// Stand-in for Unity.Collections (com.unity.collections, not rebuilt): NativeArray<T>, a fixed-length
// array that starts cleared. Copies of the struct (e.g. one held by a job) share the same storage.
// After Dispose, any use of it, or a second Dispose, throws ObjectDisposedException.
using System;

namespace Unity.Collections
{
    public enum Allocator
    {
        TempJob = 3
    }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private sealed class Storage
        {
            internal T[] Items;
        }

        private readonly Storage _storage;

        public NativeArray(int length, Allocator allocator)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            _storage = new Storage { Items = new T[length] };
        }

        public T this[int index]
        {
            get => Items[index];
            set => Items[index] = value;
        }

        public int Length => Items.Length;

        public void Dispose()
        {
            _ = Items; // throws when already disposed
            _storage.Items = null;
        }

        private T[] Items => _storage?.Items ?? throw new ObjectDisposedException(
            $"NativeArray<{typeof(T).Name}>", "The NativeArray has been disposed or was never allocated.");
    }
}
