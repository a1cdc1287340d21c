/*
 * Creates new particles on each Execute call and fills every attribute from the domains held in
 * the shared ParticleSystemState. The number to add comes from a data-table row and is capped by
 * the system maximum. Position and velocity come from the position domain and state.velD. They are
 * transformed by the emitter's transform unless the state is local, and can be interpolated
 * between the previous and current transforms. PreviousTransform is written at the end of each
 * call, so interpolation and velocity inheritance on the next call both rely on the transform
 * saved here.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;

namespace Particles.Emitter
{       
    class ParticleEmitterAction : ParticleActionBase
    {
	    public IParticleDomain	PositionDomain;			//位置为3d的范围。 (随机产生粒子的位置。)

	    public int				CountIndex;//EmitRate 用于控制一帧产生的粒子数量
	    public float			BaseAge;
	    public float			AgeRandomness;
        public bool             InterpolateEmission;
	    public bool				ApplyViewTransform;
	    public float			InheritVelocity;
        public Matrix           PreviousTransform;

	    public override int		GetSortLayer()				  
	    {
		    return 0;
	    }

	    public ParticleEmitterAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)				  
	    {
            if (str == null || str.Length == 0)
                throw new Exception("Invalid SourceParticleAction");
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid SourceParticleAction");
            // Only the second and third groups are read: base age and age randomness. BaseAge is
            // parsed as an integer and then stored as a float.
            BaseAge = Convert.ToInt32(strarr[1], System.Globalization.CultureInfo.InvariantCulture);
            AgeRandomness = Convert.ToSingle(strarr[2], System.Globalization.CultureInfo.InvariantCulture);
	    }
	    public void	TransformToView(ViewState vs, ref Vector3 pos)
	    {
            // Multiplies by the inverse view matrix, so a position given in view space comes out
            // in the space the view matrix maps from.
            pos = Vector3.Transform(pos, vs.invView);
	    }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particle, int[] idxArr, ref int count, bool wasDead)
	    {
		    if(!OpFlags.ALLOW_PARTICLE_CREATE)
                return;
		    Vector3 sp = Vector3.Zero;
		    dt.GetData(CountIndex, ref sp);	//取得 了 Emit Rate
		    int addCount;
		    // The cap fills exactly to the maximum. With count 95, maximum 100 and rate 7.3, five
		    // are added. If count already exceeds the maximum, addCount is negative and the loop
		    // runs zero times.
		    if(count + sp.X > state.maxParticleCount)
			    addCount = state.maxParticleCount - count;
		    else
		    {
			    int ic = (int)sp.X;
			    float cfraction = sp.X - ic;
			    if(cfraction > 0f)
			    {
                    // A fractional rate becomes an extra particle whenever FastRand() is not above
                    // the fraction. A rate of 2.3 adds 2, plus 1 on calls where the random value
                    // is at or below 0.3.
                    addCount = ic + ((FastFunctions.Instance.FastRand() > cfraction) ? 0 : 1);
			    }
			    else
			    {
				    addCount = ic;
			    }
		    }

		    for(int i=0; i<addCount; ++i)
		    {
                Vector3 tmpv, alpha, size, vel, angle, rotVel, color;
                int addIdx = AddParticle(idxArr, ref count);

                // Interpolation spreads one call's particles along the path from the previous
                // transform to the current one. With addCount 4, t is 0.25, 0.5, 0.75 and 1, so
                // the last particle sits exactly at the current transform. The step is skipped
                // when wasDead is set or the state is local.
                if (InterpolateEmission && !state.local && !wasDead)
                {
                    float t = (float)(i + 1) / addCount;
                    PositionDomain.Generate(out tmpv);
                    Vector3 oldPos;
                    Math3D.Vector3TransformCoord(ref tmpv, ref PreviousTransform, out oldPos);
                    Vector3 newPos;
                    Math3D.Vector3TransformCoord(ref tmpv, ref state.transform, out newPos);
                    particle[addIdx].pos = oldPos * (1f - t) + newPos * t;
                }
                else if (!state.local)
                {
                    PositionDomain.Generate(out tmpv);
                    Math3D.Vector3TransformCoord(ref tmpv, ref state.transform, out particle[addIdx].pos);
                }
                else
                {
                    // Local systems keep the domain position untransformed.
                    PositionDomain.Generate(out particle[addIdx].pos); 
                }

                // The view transform is applied after the world transform, or to the raw domain
                // position in the local case.
                if (ApplyViewTransform && state.viewState != null)
			    {
                    TransformToView(state.viewState, ref particle[addIdx].pos);
			    }

                // Only the direction is interpolated. The generated speed is kept by normalizing
                // first and rescaling by len afterwards, and a zero-length sample skips the
                // division and gives zero velocity.
                if (InterpolateEmission && !state.local && !wasDead)
                {
                    float t = (float)(i + 1) / addCount;
                    state.velD.Generate(out vel);
                    float len = vel.Length();
                    if (len > 0f)
                    {
                        vel /= len;
                        Vector3 oldVel, newVel;
                        Vector3.TransformNormal(ref vel, ref PreviousTransform, out oldVel);
                        Vector3.TransformNormal(ref vel, ref state.transform, out newVel);
                        vel = oldVel * (1f - t) + newVel * t;
                        vel.Normalize();
                        particle[addIdx].vel = vel * len;
                    }
                    else
                    {
                        particle[addIdx].vel = Vector3.Zero;
                    }
                }
                else if (!state.local)
                {
                    state.velD.Generate(out vel);
                    // TransformNormal applies the transform's rotation and scale but not its
                    // translation.
                    Vector3.TransformNormal(ref vel, ref state.transform, out particle[addIdx].vel);
                }
                else
                {
                    state.velD.Generate(out particle[addIdx].vel);
                }

                if (InheritVelocity > 0f && !wasDead)
                {
                    // Inheritance adds the emitter's displacement since the previous call, scaled.
                    // A move of (2,0,0) with InheritVelocity 0.5 adds (1,0,0). It is skipped when
                    // wasDead is set.
                    Vector3 dis = state.transform.Translation - PreviousTransform.Translation;
                    particle[addIdx].vel += dis * InheritVelocity;
                }

			    state.alphaD.Generate(out alpha);
                state.colorD.Generate(out color);
                // RGB comes from the color domain and alpha from the X component of the alpha
                // domain's sample.
                particle[addIdx].color = new Vector4(color, alpha.X);

                state.sizeD.Generate(out size);               
                particle[addIdx].size = new Vector2(size.X, size.Y);

                // Adding 0.5 before the int cast rounds non-negative sums to the nearest integer.
                // For example, 30 + 1.7 + 0.5 gives 32. Negative sums are truncated toward zero
                // instead.
                particle[addIdx].age = (int)(BaseAge + FastFunctions.Instance.NRandf(AgeRandomness) + 0.5f);

                state.angleD.Generate(out angle);
                particle[addIdx].angle = angle.X;

                state.rotVelD.Generate(out rotVel);
                particle[addIdx].rotVel = rotVel.X;

                particle[addIdx].randomSeed = FastFunctions.Instance.FastRandInt();
		    }
            // This is stored even when no particles were added, but not when the early return
            // above is taken.
            PreviousTransform = state.transform;
	    }	
    }
}
