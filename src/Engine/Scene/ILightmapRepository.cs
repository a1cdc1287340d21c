using Microsoft.Xna.Framework.Graphics;

namespace Engine.Scene
{
    /// <summary>
    /// Lightmap textures by id; id -1 has none.
    /// </summary>
    public interface ILightmapRepository
    {
        void SetTexture(int lightmapID, string path);
        Texture2D GetLightmap(int lightmapID);
        int GetLightmapCount();
    }
}
