using System;

namespace Engine.Base
{
    /// <summary>
    /// Objects sorted by the rising IDs the list gives them; removed objects are kept past Count for reuse.
    /// </summary>
    public class IDObjectList<T> where T : IDObject, new()
    {
        protected T[] items;
        protected int count;
        private int nextID;

        public IDObjectList(int capacity)
        {
            this.items = new T[Math.Max(1, capacity)];
        }

        public int Count
        {
            get { return this.count; }
        }

        public T this[int index]
        {
            get { return this.items[index]; }
        }

        /// <summary>
        /// Returns a reused or new object with the next ID, appended at the end.
        /// </summary>
        public T AddObject()
        {
            if (this.count == this.items.Length)
                Array.Resize(ref this.items, this.items.Length * 2);
            if (this.items[this.count] == null)
                this.items[this.count] = new T();
            T item = this.items[this.count++];
            item.ID = this.nextID++;
            return item;
        }

        /// <summary>
        /// Shifts later objects down; the removed one moves past Count for reuse.
        /// </summary>
        public virtual void RemoveObject(int index)
        {
            T item = this.items[index];
            this.count--;
            Array.Copy(this.items, index + 1, this.items, index, this.count - index);
            this.items[this.count] = item;
        }

        public void RemoveObjectByID(int id)
        {
            int index = this.IndexOfID(id);
            if (index >= 0)
                this.RemoveObject(index);
        }

        public bool GetObjectByID(int id, ref T item)
        {
            int index = this.IndexOfID(id);
            if (index < 0)
                return false;
            item = this.items[index];
            return true;
        }

        public bool GetObjectByID<U>(int id, out U item) where U : class, T
        {
            int index = this.IndexOfID(id);
            item = index < 0 ? null : this.items[index] as U;
            return item != null;
        }

        private int IndexOfID(int id)
        {
            int low = 0;
            int high = this.count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                int middleID = this.items[middle].ID;
                if (middleID == id)
                    return middle;
                if (middleID < id)
                    low = middle + 1;
                else
                    high = middle - 1;
            }
            return -1;
        }
    }
}
