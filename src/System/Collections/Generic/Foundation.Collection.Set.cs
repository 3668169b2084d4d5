/*
 * Provides a hash set of unique elements built on a Dictionary whose byte values are ignored, plus
 * the interface a priority queue needs from its elements. Membership, counting and enumeration all
 * use the dictionary's keys and the optional equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace System.Collections.Generic
{
    public class Set<T> : IEnumerable<T>
    {
        private Dictionary<T, byte> items;
        public Set()
        {
            items = new Dictionary<T, byte>();
        }
        public Set(IEqualityComparer<T> comparer)
        {
            items = new Dictionary<T, byte>(comparer);
        }
        public Set(int capacity)
        {
            items = new Dictionary<T, byte>(capacity);
        }
        public Set(int capacity, IEqualityComparer<T> comparer)
        {
            items = new Dictionary<T, byte>(capacity, comparer);
        }
        public int Count { get { return items.Count; } }
        /// <summary>
        /// Adding an element already present does nothing, whereas Dictionary.Add would throw.
        /// </summary>
        public void Add(T element)
        {
            if (!items.ContainsKey(element))
                items.Add(element, 0);
        }
        public bool Remove(T element)
        {
            return items.Remove(element);
        }
        public bool Contains(T element)
        {
            return items.ContainsKey(element);
        }
        public void Clear()
        {
            items.Clear();
        }
        /// <summary>
        /// Returns a new array in the dictionary's key order, which is not sorted.
        /// </summary>
        public T[] ToArray()
        {
            T[] buffer = new T[items.Keys.Count];
            items.Keys.CopyTo(buffer, 0);
            return buffer;
        }
        public IEnumerator<T> GetEnumerator()
        {
            return items.Keys.GetEnumerator();
        }
        #region IEnumerable 成員

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.Keys.GetEnumerator();
        }

        #endregion
    }
    /// <summary>
    /// Interface that needed to be implemented for Priority Queue.
    /// </summary>
    public interface PriorityQueueElement : IComparable<PriorityQueueElement>
    {
        /// <summary>
        /// Position slot exposed through the priority queue interface; VertexRecord starts it at
        /// −1.
        /// </summary>
        int PQIndex
        {
            get;
            set;
        }
    }
}
