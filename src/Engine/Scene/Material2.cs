using Engine.Base;

namespace Engine.Scene
{
    /// <summary>
    /// A material as render keys see it: its unique id and whether it is translucent.
    /// </summary>
    public class Material2
    {
        /// <summary>
        /// The kind of shader context a render task draws with.
        /// </summary>
        public enum ContextType
        {
            Default
        }

        /// <summary>
        /// A shader context; tempID is its version in the render key.
        /// </summary>
        public class ContextBase
        {
            public int tempID;
        }

        private readonly int uniqueID = Utility.NewUniqueID();

        public bool IsTranslucent { get; set; }

        public int GetUniqueID()
        {
            return this.uniqueID;
        }
    }
}
