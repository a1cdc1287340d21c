namespace Engine.Base
{
    /// <summary>
    /// An object kept in an IDObjectList, which gives it its ID.
    /// </summary>
    public abstract class IDObject
    {
        public int ID;
    }
}
