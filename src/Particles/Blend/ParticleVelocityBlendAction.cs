/*
 * Pulls both velocity vectors of each listed particle toward a target velocity by a fixed fraction
 * on each Execute call while the particle's age is in range. The settings groups are the target
 * vector, the blend factor, and an age range given as a Vector2 of MinAge and MaxAge. Unlike the
 * fade, growth and acceleration actions, there is no modulo period, so the window is tested
 * against the raw age.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;

namespace Particles.Blend
{   
    class ParticleVelocityBlendAction : ParticleActionBase
    {
        public int MinAge;
        public int MaxAge;
        public Vector3 TargetVelocity;
        public float BlendFactor;
        public override int	GetSortLayer()				  
        {
	        return 2;
        }

        public ParticleVelocityBlendAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
        {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid LightningParticleAction");
            TargetVelocity = Utility.GetVector3FromString(strarr[0]);
            BlendFactor = Convert.ToSingle(strarr[1], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 v2 = Utility.GetVector2FromString(strarr[2]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
        }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
        {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // A MaxAge of -1 drops the upper bound and blends every particle at least MinAge old.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        // Each step is a linear interpolation: vel moves BlendFactor of the
                        // remaining distance toward TargetVelocity. With vel 0, target 10 and
                        // factor 0.5, successive calls give 5, 7.5 and 8.75, approaching 10
                        // without reaching it. A factor of 1 snaps to the target, and 0 leaves vel
                        // unchanged.
                        particles[idx].vel = particles[idx].vel + (TargetVelocity - particles[idx].vel) * BlendFactor;
                        // velExtend is blended with the same factor, so an offset the orbit action
                        // stored there also decays toward TargetVelocity.
                        particles[idx].velExtend = particles[idx].velExtend + (TargetVelocity - particles[idx].velExtend) * BlendFactor;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge && particles[idx].age < MaxAge)
                    {
                        particles[idx].vel = particles[idx].vel + (TargetVelocity - particles[idx].vel) * BlendFactor;
                        particles[idx].velExtend = particles[idx].velExtend + (TargetVelocity - particles[idx].velExtend) * BlendFactor;
                    }
                }
            }
        }
    }
}
