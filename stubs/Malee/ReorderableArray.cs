// Stand-in for Malee.ReorderableArray<T> (Malee reorderable list library): a serializable list.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [Serializable]
    public abstract class ReorderableArray<T> : IList<T>
    {
        [SerializeField] private List<T> array = new List<T>();

        public T this[int index] { get => array[index]; set => array[index] = value; }
        public int Length => array.Count;
        public int Count => array.Count;
        public bool IsReadOnly => false;

        public void Add(T item) => array.Add(item);
        public void Insert(int index, T item) => array.Insert(index, item);
        public bool Remove(T item) => array.Remove(item);
        public void RemoveAt(int index) => array.RemoveAt(index);
        public void Clear() => array.Clear();
        public bool Contains(T value) => array.Contains(value);
        public int IndexOf(T value) => array.IndexOf(value);
        public void CopyTo(T[] destination, int index) => array.CopyTo(destination, index);

        public IEnumerator<T> GetEnumerator() => array.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => array.GetEnumerator();
    }
}
