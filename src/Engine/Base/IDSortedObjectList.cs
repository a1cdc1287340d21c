namespace Engine.Base
{
    /// <summary>
    /// An IDObjectList that releases its objects when they are removed or cleared.
    /// </summary>
    public class IDSortedObjectList<T> : IDObjectList<T> where T : IDSortedObject, new()
    {
        public IDSortedObjectList(int capacity)
            : base(capacity)
        {
        }

        public override void RemoveObject(int index)
        {
            this.items[index].Release();
            base.RemoveObject(index);
        }

        public void Clear()
        {
            for (int i = 0; i < this.count; i++)
            {
                this.items[i].Release();
            }
            this.count = 0;
        }
    }
}
