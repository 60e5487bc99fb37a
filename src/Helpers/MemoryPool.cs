using System;
using System.Collections.Generic;

namespace ElleLia.Helpers
{
    /// <summary>
    /// Pool of reusable items made by a generator: some are made up front, more on demand up to a
    /// maximum count.
    /// </summary>
    public class MemoryPool<T> where T : class
    {
        private readonly Stack<T> _idle;
        private readonly Func<T> _generator;
        private readonly int _maxSize;
        private int _createdCount;

        /// <summary>
        /// Makes p_initialSize items at once; Get makes more until p_maxSize items exist.
        /// </summary>
        public MemoryPool(int p_maxSize, Func<T> p_generator, int p_initialSize)
        {
            _maxSize = p_maxSize;
            _generator = p_generator;
            _idle = new Stack<T>(p_maxSize);

            for (int i = 0; i < p_initialSize && i < p_maxSize; i++)
            {
                _idle.Push(Create());
            }
        }

        /// <summary>
        /// An idle item, or a new one; null when all p_maxSize items are in use.
        /// </summary>
        public T Get()
        {
            if (_idle.Count > 0)
            {
                return _idle.Pop();
            }

            return _createdCount < _maxSize ? Create() : null;
        }

        public void Release(T p_item)
        {
            _idle.Push(p_item);
        }

        private T Create()
        {
            _createdCount++;
            return _generator();
        }
    }
}
