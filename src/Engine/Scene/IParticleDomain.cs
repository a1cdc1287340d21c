using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// A shape that particle values are drawn from and that positions can be tested against.
    /// </summary>
    public interface IParticleDomain
    {
        bool Within(ref Vector3 point);
        void Generate(out Vector3 point);
    }
}
