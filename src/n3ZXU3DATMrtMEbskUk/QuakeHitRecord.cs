using Microsoft.Xna.Framework;

namespace n3ZXU3DATMrtMEbskUk
{
    /// <summary>
    /// A ground quake's hit on a body: where the quake struck and its damage.
    /// </summary>
    public class QuakeHitRecord
    {
        public Vector3 QHjehZoAdwX;
        public float aMZeh8C7P8b;
    }
}
