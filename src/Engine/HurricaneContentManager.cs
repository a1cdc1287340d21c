using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Engine
{
    /// <summary>
    /// Content manager whose Load never reuses a previously loaded instance.
    /// </summary>
    public class HurricaneContentManager : ContentManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentManager"/> class. Call the Load method to fill this with managed resources from the specified directory.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public HurricaneContentManager(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        public HurricaneContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }
        /// <summary>
        /// Loads the specified asset.
        /// </summary>
        /// <param name="assetName">Name of the asset.</param>
        public override T Load<T>(string assetName)
        {
            // Load the asset.

            return this.ReadAsset<T>(assetName, null);
        }
    }
}
