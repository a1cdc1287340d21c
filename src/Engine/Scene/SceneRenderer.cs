using System.Collections.Generic;
using System.IO;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Scene
{
    /// <summary>
    /// Stand-in for the scene renderer, which is not rebuilt: it keeps the post-process pipelines
    /// read by name, hands out an effect per name, loads textures through the ResourceManager and
    /// sets the render target.
    /// </summary>
    public class SceneRenderer
    {
        private readonly GraphicsDevice device;
        private readonly ResourceManager resources;
        private readonly Dictionary<string, PostProcessPipeline> pipelines = new Dictionary<string, PostProcessPipeline>();
        private readonly Dictionary<string, Effect> effects = new Dictionary<string, Effect>();
        private readonly List<Effect> dropped = new List<Effect>();

        public SceneRenderer(GraphicsDevice device, ResourceManager resources)
        {
            this.device = device;
            this.resources = resources;
        }

        /// <summary>
        /// The effects by name (this renderer).
        /// </summary>
        public SceneRenderer EffectManager
        {
            get { return this; }
        }

        public SceneRenderer Renderer
        {
            get { return this; }
        }

        /// <summary>
        /// Keeps the pipeline described by Post Effects/&lt;name&gt;.xml (a missing file throws).
        /// </summary>
        public PostProcessPipeline LoadPostProcessPipelineByName(string name)
        {
            lock (this.pipelines)
            {
                PostProcessPipeline pipeline;
                if (!this.pipelines.TryGetValue(name, out pipeline))
                {
                    if (!FileSystem.Instance.FileExist(PackingOptions.Misc, "Post Effects/" + name + ".xml"))
                    {
                        throw new FileNotFoundException(name);
                    }
                    pipeline = new PostProcessPipeline();
                    this.pipelines.Add(name, pipeline);
                }
                return pipeline;
            }
        }

        /// <summary>
        /// The texture at the content path, or null when there is none.
        /// </summary>
        public Texture GetTextureByName(string path, bool preload)
        {
            ResourceManager.ManagerTexture texture;
            lock (this.resources)
            {
                texture = this.resources.GetTextureByName(path, null);
            }
            return texture == null ? null : texture.texture;
        }

        /// <summary>
        /// The effect of that name (the shaders are not rebuilt: a vertex-coloured BasicEffect).
        /// </summary>
        public Effect GetEffectByName(string name)
        {
            lock (this.effects)
            {
                Effect effect;
                if (!this.effects.TryGetValue(name, out effect))
                {
                    effect = new BasicEffect(this.device) { VertexColorEnabled = true };
                    this.effects.Add(name, effect);
                }
                return effect;
            }
        }

        public void SetTarget(RenderTarget2D target)
        {
            this.device.SetRenderTarget(target);
        }

        /// <summary>
        /// Drops every effect from use; Release then frees them.
        /// </summary>
        public void Clear()
        {
            lock (this.effects)
            {
                this.dropped.AddRange(this.effects.Values);
                this.effects.Clear();
            }
        }

        public void Release()
        {
            lock (this.effects)
            {
                foreach (Effect effect in this.dropped)
                {
                    effect.Dispose();
                }
                this.dropped.Clear();
            }
        }
    }
}
