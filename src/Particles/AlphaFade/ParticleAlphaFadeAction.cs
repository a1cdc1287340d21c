/*
 * Changes the alpha (color.W) of each listed particle by a fixed amount per Execute call while its
 * age is inside a configured window. The three settings groups are the alpha delta, an age range
 * given as a Vector2 of MinAge and MaxAge, and a modulo period. The age test matches the
 * acceleration action: a MaxAge of -1 leaves the window open-ended, otherwise the age, wrapped
 * when ModuloPeriod is positive, must satisfy MinAge <= age < MaxAge.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;


namespace Particles.AlphaFade
{   
    class ParticleAlphaFadeAction : ParticleActionBase
    {
        public float	AlphaDelta;
        public int		MinAge;
        public int		MaxAge;
        public int		ModuloPeriod;

	    public override int	GetSortLayer()				  
	    {
		    return 2;
	    }

	    public ParticleAlphaFadeAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
	    {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid ParticleAlphaFadeAction");
            AlphaDelta = Convert.ToSingle(strarr[0], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 v2 = Utility.GetVector2FromString(strarr[1]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
            ModuloPeriod = Convert.ToInt32(strarr[2], System.Globalization.CultureInfo.InvariantCulture);
	    }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
	    {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // The open-ended branch ignores ModuloPeriod and tests only the lower bound.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        // The sum is not clamped. For example, alpha 1.0 with delta -0.25 reaches
                        // 0 after four in-window calls and -0.25 after a fifth.
                        particles[idx].color.W += AlphaDelta;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    int age = ModuloPeriod > 0 ? particles[idx].age % ModuloPeriod : particles[idx].age;
                    if (age >= MinAge && age < MaxAge)
                    {
                        particles[idx].color.W += AlphaDelta;
                    }
                }
            }
	    }
    }
}
