using System.Collections.Generic;
using System.Linq;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Base;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// A particle system actor: a particle buffer, the lookup of live slots and the actions built
    /// from a description, run once per step in sort-layer order.
    /// </summary>
    public class ParticleSystem : RenderableActor
    {
        private static readonly string[] DomainNames = { "point", "line", "circle", "ring", "cylinder", "sphere", "sphericalShell", "box", "disc", "constant", "fields" };

        private SFXDataTable dataTable;
        private ParticleActionBase[] actions = new ParticleActionBase[0];
        private Particle[] particles = new Particle[0];
        private int[] lookup = new int[0];
        private int activeCount;
        private int frame;
        private bool wasDead = true;
        private ParticleSystemState state;

        /// <summary>
        /// The domain whose name (one of PAFactory.CreateDomain's) hashes to nameHash; null when none does.
        /// </summary>
        public static IParticleDomain CreateDomain(int nameHash, string parameters)
        {
            foreach (string name in DomainNames)
            {
                if (Utility.GetStringHash(name) == nameHash)
                    return PAFactory.Instance.CreateDomain(name, parameters);
            }
            return null;
        }

        public Particle[] Particles
        {
            get { return this.particles; }
        }

        public int[] Lookup
        {
            get { return this.lookup; }
        }

        public int ActiveCount
        {
            get { return this.activeCount; }
        }

        /// <summary>
        /// Builds the actions of every record (keys PAFactory does not know are skipped), sorted by
        /// layer with ties in record order, and starts empty.
        /// </summary>
        public void Init(ParticleSystemDesc desc, SFXDataTable dataTable, bool local)
        {
            List<ParticleActionBase> built = new List<ParticleActionBase>();
            foreach (ParticleSystemDesc.ActionRecord record in desc.actions)
            {
                ParticleActionBase action = PAFactory.Instance.GeneratePA(record.key, dataTable, record.start, record.duration, record.interval, record.parameters);
                if (action != null)
                    built.Add(action);
            }
            this.actions = built.OrderBy(action => action.GetSortLayer()).ToArray();
            this.dataTable = dataTable;
            this.particles = new Particle[desc.maxParticles];
            this.lookup = new int[desc.maxParticles];
            for (int i = 0; i < this.lookup.Length; i++)
                this.lookup[i] = i;
            this.state = new ParticleSystemState();
            this.state.maxParticleCount = desc.maxParticles;
            this.state.local = local;
            this.Reset();
        }

        /// <summary>
        /// Drops every particle; the next step is the first after a restart.
        /// </summary>
        public void Reset()
        {
            this.activeCount = 0;
            this.frame = 0;
            this.wasDead = true;
        }

        /// <summary>
        /// One frame: every action whose window holds the frame runs on the buffer.
        /// </summary>
        public void Step(Matrix transform, ViewState viewState)
        {
            this.state.transform = transform;
            this.state.viewState = viewState;
            for (int i = 0; i < this.actions.Length; i++)
                this.actions[i].Apply(this.frame, this.dataTable, ref this.state, this.particles, this.lookup, ref this.activeCount, this.wasDead);
            this.wasDead = false;
            this.frame++;
        }
    }
}
