using System;

namespace Engine.Base
{
    /// <summary>
    /// A growable array whose backing store Data is read directly up to Count.
    /// </summary>
    public class FastList<T>
    {
        public T[] Data;
        public int Count;

        public FastList(int capacity)
        {
            this.Data = new T[Math.Max(1, capacity)];
        }

        public void Add(T item)
        {
            if (this.Count == this.Data.Length)
                Array.Resize(ref this.Data, this.Data.Length * 2);
            this.Data[this.Count++] = item;
        }

        /// <summary>
        /// Removes the first occurrence, keeping the order of the rest.
        /// </summary>
        public void Remove(T item)
        {
            int index = Array.IndexOf(this.Data, item, 0, this.Count);
            if (index < 0)
                return;
            this.Count--;
            Array.Copy(this.Data, index + 1, this.Data, index, this.Count - index);
            this.Data[this.Count] = default(T);
        }
    }
}
