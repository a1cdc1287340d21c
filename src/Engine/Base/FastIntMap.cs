using System.Collections.Generic;

namespace Engine.Base
{
    /// <summary>
    /// A map from int keys to values; Find leaves the value untouched on a miss.
    /// </summary>
    public class FastIntMap<T>
    {
        private readonly Dictionary<int, T> items = new Dictionary<int, T>();

        public bool Find(int key, ref T value)
        {
            T found;
            if (!this.items.TryGetValue(key, out found))
                return false;
            value = found;
            return true;
        }

        public void Add(int key, T value)
        {
            this.items.Add(key, value);
        }
    }
}
