/*
 * Changes the width and height of each listed particle by a fixed rate on every Execute call while
 * its age is in a configured window, and never lets either dimension drop below zero. The settings
 * groups are the Vector2 growth rate, an age range given as a Vector2 of MinAge and MaxAge, and a
 * modulo period. The age test matches the other fade-style actions: -1 as MaxAge means open-ended,
 * otherwise a positive ModuloPeriod wraps the age before the [MinAge, MaxAge) check.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;


namespace Particles.Growth
{   
    class ParticleGrowthAction : ParticleActionBase
    {
        public Vector2	GrowthRate;
        public int		MinAge;
        public int		MaxAge;
        public int		ModuloPeriod;

	    public override int	GetSortLayer()				  
	    {
		    return 2;
	    }

	    public ParticleGrowthAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
	    {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid SizeParticleAction");
            GrowthRate = Utility.GetVector2FromString(strarr[0]);
            Vector2 v2 = Utility.GetVector2FromString(strarr[1]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
            ModuloPeriod = Convert.ToInt32(strarr[2], System.Globalization.CultureInfo.InvariantCulture);
	    }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
	    {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // In the open-ended branch ModuloPeriod is ignored, and growth continues for as long
            // as the particle stays at least MinAge old.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        particles[idx].size += GrowthRate;
                        // Each axis is clamped after the addition. Starting at (1,1) with rate
                        // (-0.4,0.2), the third call gives X = -0.2, which becomes 0, and Y = 1.6.
                        // Further shrinking calls keep X at 0.
                        particles[idx].size.X = particles[idx].size.X < 0f ? 0f : particles[idx].size.X;
                        particles[idx].size.Y = particles[idx].size.Y < 0f ? 0f : particles[idx].size.Y;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    // With ModuloPeriod 8 and window [0,4), growth happens for ages 0 to 3, 8 to
                    // 11, and so on, giving a stepped pulse.
                    int age = ModuloPeriod > 0 ? particles[idx].age % ModuloPeriod : particles[idx].age;
                    if (age >= MinAge && age < MaxAge)
                    {
                        particles[idx].size += GrowthRate;
                        particles[idx].size.X = particles[idx].size.X < 0f ? 0f : particles[idx].size.X;
                        particles[idx].size.Y = particles[idx].size.Y < 0f ? 0f : particles[idx].size.Y;
                    }
                }
            }
	    }
    }
}
