using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// A control that changes an effect node's angle, colour, scale, rotation or position each
    /// frame; time is the node's age in frames, index/count its place in its generation.
    /// </summary>
    public interface ISFXControl
    {
        void Update(SFXDataTable table, ref float angle, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags);
    }
}
