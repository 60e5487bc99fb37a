// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<TValue> (Unity Input System, not rebuilt):
// a read-only view of an array that foreach can walk.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
        private readonly TValue[] _array;

        internal ReadOnlyArray(TValue[] p_array) => _array = p_array;

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>) (_array ?? Array.Empty<TValue>())).GetEnumerator();
    }
}
