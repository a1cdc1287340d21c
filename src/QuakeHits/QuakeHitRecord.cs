using Microsoft.Xna.Framework;

namespace QuakeHits
{
    /// <summary>
    /// A ground quake's hit on a body: where the quake struck and its damage.
    /// </summary>
    public class QuakeHitRecord
    {
        public Vector3 QuakePosition;
        public float QuakeDamage;
    }
}
