using System.Collections.Generic;

namespace Engine.Scene
{
    /// <summary>
    /// The models made for a level, by type and file, kept until cleaned (the mesh loader is not
    /// rebuilt: a model is the plain renderable).
    /// </summary>
    public class ResourceCache
    {
        private readonly Dictionary<string, Renderable> models = new Dictionary<string, Renderable>();

        public Renderable GetModel(string type, string file)
        {
            Renderable model;
            if (!this.models.TryGetValue(type + "/" + file, out model))
            {
                model = new Renderable();
                this.models.Add(type + "/" + file, model);
            }
            return model;
        }

        public void CleanModelData()
        {
            this.models.Clear();
        }

        /// <summary>
        /// Skinned models keep their skeletons: they go with the models.
        /// </summary>
        public void CleanSkeletonCache()
        {
            this.CleanModelData();
        }

        /// <summary>
        /// Drops the pooled effect actors.
        /// </summary>
        public void CleanSfxInstanceCache()
        {
            AppHost.GameContext.GetInstance().ClearSfxActorPools();
        }
    }

    /// <summary>
    /// Makes (or finds) a level's model in the cache.
    /// </summary>
    public class RenderableFactory
    {
        public static readonly RenderableFactory Instance = new RenderableFactory();

        public Renderable Create(string type, string file, ResourceCache cache)
        {
            return cache.GetModel(type, file);
        }
    }

    /// <summary>
    /// Cleans the skinned models out of a cache.
    /// </summary>
    public class SkinMeshRenderableCreator
    {
        public static readonly SkinMeshRenderableCreator Instance = new SkinMeshRenderableCreator();

        public void Clean(ResourceCache cache)
        {
            cache.CleanSkeletonCache();
        }
    }

    /// <summary>
    /// Cleans the static models out of a cache.
    /// </summary>
    public class StaticMeshRenderableCreator
    {
        public static readonly StaticMeshRenderableCreator Instance = new StaticMeshRenderableCreator();

        public void Clean(ResourceCache cache)
        {
            cache.CleanModelData();
        }
    }

    /// <summary>
    /// The particle renderer's quad pool; the renderer is not rebuilt, so there is no pool to
    /// fill.
    /// </summary>
    public static class ParticlePoolSimpleRenderable
    {
        public static void InitPool()
        {
        }
    }
}
