/*
 * Wraps one DirectionalLight that receives the actor's global transform each time that transform
 * changes. It stores a lit-group mask and an exclude switch exactly as given. Light and GetLight
 * return the same instance.
 */
using com.talrerex.HurricaneXOL.Engine;
using Engine.Scene.Light;

namespace Engine.Scene
{
    /// <summary>
    /// An actor holding a directional light that follows its world transform; by default it lights
    /// every group.
    /// </summary>
    public class LightActor : SceneActor, ILightActor
    {
        private readonly DirectionalLight light = new DirectionalLight();
        /// <summary>
        /// All bits are set and exclude is false by default; SetLitGroupFlags replaces both values
        /// together.
        /// </summary>
        private uint litGroupFlags = uint.MaxValue;
        private bool excludeGroups;

        public ILight Light
        {
            get { return this.light; }
        }

        public ILight GetLight()
        {
            return this.light;
        }

        public uint GetLitGroupFlags()
        {
            return this.litGroupFlags;
        }

        public bool IsExcludeGroups()
        {
            return this.excludeGroups;
        }

        public void SetLitGroupFlags(uint flags, bool exclude)
        {
            this.litGroupFlags = flags;
            this.excludeGroups = exclude;
        }

        protected override void OnGlobalTransformChanged()
        {
            this.light.SetTransform(this.GetGlobalTransform());
        }
    }
}
