using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// One particle of a particle system's buffer; color.W is its alpha and age counts Move steps.
    /// </summary>
    public struct Particle
    {
        public Vector3 pos;
        public Vector3 vel;
        public Vector3 velExtend;
        public Vector4 color;
        public Vector2 size;
        public int age;
        public float angle;
        public float rotVel;
        public int randomSeed;
    }
}
