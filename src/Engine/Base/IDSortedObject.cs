namespace Engine.Base
{
    /// <summary>
    /// An IDObject that an IDSortedObjectList releases when it is removed or the list is cleared.
    /// </summary>
    public abstract class IDSortedObject : IDObject
    {
        public virtual void Release()
        {
        }
    }
}
