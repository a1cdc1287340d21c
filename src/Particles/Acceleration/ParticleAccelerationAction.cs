/*
 * Adds a fixed acceleration vector to the velocity of each listed particle whose age falls in a
 * configured window, once per Execute call. The settings string must split into at least three
 * groups: the acceleration vector, an age range packed as a Vector2 of MinAge and MaxAge, and a
 * modulo period. Execute returns at once when the global particle-motion flag is off.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;

namespace Particles.Acceleration
{   
    class ParticleAccelerationAction : ParticleActionBase
    {
        public Vector3 Acceleration;
        public int	MinAge;
        public int	MaxAge;
        public int	ModuloPeriod;

        public override int	GetSortLayer()				  
        {
	        return 2;
        }

        public ParticleAccelerationAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
        {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid MoveParticleAction");
            Acceleration = Utility.GetVector3FromString(strarr[0]);
            Vector2 v2 = Utility.GetVector2FromString(strarr[1]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
            ModuloPeriod = Convert.ToInt32(strarr[2], System.Globalization.CultureInfo.InvariantCulture);
        }

        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
        {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // A MaxAge of -1 means no upper bound and no wrapping, so every particle at least
            // MinAge old gains Acceleration on each call.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        particles[idx].vel += Acceleration;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    // Wrapping repeats the window every period: with ModuloPeriod 10, MinAge 2 and
                    // MaxAge 5, ages 12 to 14 map to 2 to 4 and are accelerated, while age 15 maps
                    // to 5 and is not. A period of 0 or less uses the raw age.
                    int age = ModuloPeriod > 0 ? particles[idx].age % ModuloPeriod : particles[idx].age;
                    if (age >= MinAge && age < MaxAge)
                    {
                        particles[idx].vel += Acceleration;
                    }
                }
            }
        }
    }
}
