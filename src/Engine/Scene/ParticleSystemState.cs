using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// What a particle system's actions share in a frame: its limits and transform, and the domains
    /// that the binding actions set and the emitters read.
    /// </summary>
    public struct ParticleSystemState
    {
        public int maxParticleCount;
        public bool local;
        public Matrix transform;
        public ViewState viewState;
        public IParticleDomain velD;
        public IParticleDomain alphaD;
        public IParticleDomain colorD;
        public IParticleDomain sizeD;
        public IParticleDomain angleD;
        public IParticleDomain rotVelD;
    }
}
