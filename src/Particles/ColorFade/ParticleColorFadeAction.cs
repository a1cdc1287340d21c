/*
 * Adds a fixed RGB change to the color of each listed particle on every Execute call while its age
 * is in a configured window. The settings groups are an RGB delta vector, an age range given as a
 * Vector2 of MinAge and MaxAge, and a modulo period. The age window works as in the alpha fade
 * action: -1 as MaxAge means open-ended, otherwise the age is wrapped by a positive ModuloPeriod
 * and tested against [MinAge, MaxAge).
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;


namespace Particles.ColorFade
{   
    class ParticleColorFadeAction : ParticleActionBase
    {
        public Vector4	ColorDelta;
        public int		MinAge;
        public int		MaxAge;
        public int		ModuloPeriod;

	    public override int	GetSortLayer()				  
	    {
		    return 2;
	    }

	    public ParticleColorFadeAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
	    {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid ParticleColorFadeAction");
            // The fourth component is zero, so adding ColorDelta never changes alpha. Alpha has
            // its own fade action.
            ColorDelta = new Vector4(Utility.GetVector3FromString(strarr[0]), 0f);
            Vector2 v2 = Utility.GetVector2FromString(strarr[1]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
            ModuloPeriod = Convert.ToInt32(strarr[2], System.Globalization.CultureInfo.InvariantCulture);
	    }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
	    {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        // The channels are not clamped. For example, red 0.9 with a delta of 0.2
                        // becomes 1.1 after one call.
                        particles[idx].color += ColorDelta;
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
                        particles[idx].color += ColorDelta;
                    }
                }
            }
	    }
    }
}
