using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Engine;

namespace Engine
{
    /// <summary>
    /// Textures by content path, each read once through the FileSystem and kept; a missing file is
    /// remembered as missing.
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// A kept texture.
        /// </summary>
        public class ManagerTexture
        {
            public Texture texture;
        }

        private readonly GraphicsDevice device;
        private readonly Dictionary<string, ManagerTexture> textures = new Dictionary<string, ManagerTexture>();

        public ResourceManager(GraphicsDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The texture at the path (under Content/, '\' read as '/'), or null when the file is
        /// missing or the callback, asked before a first load, answers false.
        /// </summary>
        public ManagerTexture GetTextureByName(string path, Func1<string, bool> loadCallback)
        {
            path = path.Replace('\\', '/');
            ManagerTexture managerTexture;
            if (this.textures.TryGetValue(path, out managerTexture))
            {
                return managerTexture;
            }
            if (loadCallback != null && !loadCallback(path))
            {
                return null;
            }
            using (Stream stream = FileSystem.Instance.LoadStream(PackingOptions.Default, path))
            {
                managerTexture = stream == null ? null : new ManagerTexture { texture = Texture2D.FromStream(this.device, stream) };
            }
            this.textures.Add(path, managerTexture);
            return managerTexture;
        }
    }
}
