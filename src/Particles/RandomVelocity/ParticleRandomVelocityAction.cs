/*
 * Jitters the velocity of each listed particle by adding the vector returned from
 * Math3D.SphereRandom(Radius) on every Execute call while the particle's age is inside a window.
 * The settings string needs only two groups: the radius and an age range given as a Vector2 of
 * MinAge and MaxAge. There is no modulo period, so the window uses the raw age.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;

namespace Particles.RandomVelocity
{
    class ParticleRandomVelocityAction : ParticleActionBase
    {
        public int MinAge;
        public int MaxAge;
        public float Radius;
        public override int GetSortLayer()
        {
            return 2;
        }

        public ParticleRandomVelocityAction(SFXDataTable dt, int row, int col, int v, string str)
            : base(row, col, v)
        {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 2)
                throw new Exception("Invalid ShakeParticleAction");
            Radius = Convert.ToSingle(strarr[0], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 v2 = Utility.GetVector2FromString(strarr[1]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
        }

        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
        {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // A MaxAge of -1 means particles at least MinAge old keep being jittered on every call
            // for the rest of their life.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        // A fresh sample is drawn per particle and per call. The offsets add up in
                        // vel rather than being replaced, so the velocity drifts as a sum of these
                        // samples.
                        particles[idx].vel += Math3D.SphereRandom(Radius);
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    // An upper bound limits the jitter to ages MinAge through MaxAge - 1. With
                    // window [5,10), five consecutive age values receive an offset.
                    if (particles[idx].age >= MinAge && particles[idx].age < MaxAge)
                    {
                        particles[idx].vel += Math3D.SphereRandom(Radius);
                    }
                }
            }
        }
    }
}
