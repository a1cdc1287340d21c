using System;
using System.Collections.Generic;

namespace Engine.Base
{
    /// <summary>
    /// A stack of reusable objects; when empty it builds a new one if T has a public parameterless constructor.
    /// </summary>
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> items;

        public ObjectPool(int capacity)
        {
            this.items = new Stack<T>(capacity);
        }

        /// <summary>
        /// Leaves item null when the pool is empty and T cannot be built without arguments.
        /// </summary>
        public void GetObject(ref T item)
        {
            if (this.items.Count > 0)
                item = this.items.Pop();
            else if (typeof(T).GetConstructor(Type.EmptyTypes) != null)
                item = Activator.CreateInstance<T>();
            else
                item = null;
        }

        public void PutObject(T item)
        {
            this.items.Push(item);
        }
    }
}
