namespace Engine.Base
{
    /// <summary>
    /// How a skin's bones bind to a skeleton: inverseIndices maps skeleton bone to skin bone (-1 for
    /// none), bindingData maps skin bone to skeleton bone.
    /// </summary>
    public class BindingInfo
    {
        public int[] inverseIndices;
        public int[] bindingData;
    }
}
