using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// One script data entry of an effect: its id and the value each new instance starts from.
    /// </summary>
    public class SFXData
    {
        public int dataID;
        public Vector3 defaultValue;
    }
}
