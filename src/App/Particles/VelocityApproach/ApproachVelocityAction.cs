/*
 * Eases each active particle's velocity toward a target velocity by a fixed fraction per Execute
 * call, for particles inside an age window. The constructor parses the target vector, the rate and
 * the rounded age bounds. Execute returns immediately when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5780) returns true. Otherwise it runs one of four loops
 * selected by which bounds are active.
 */
using System;
using System.Runtime.CompilerServices;
using Engine;
using Engine.Base;
using Engine.BaseData;
using Engine.Data;
using Engine.Graphics;
using Engine.Scene;
using Engine.World;
using Engine.World.Entity;
using Microsoft.Xna.Framework;
using Action = Engine.Scene.Action;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Random = Engine.Base.Random;
using Utility = Engine.Base.Utility;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
namespace App.Particles.VelocityApproach
{
	internal class ApproachVelocityAction : ParticleActionBase
	{
		public Vector3 TargetVelocity;

		public float Rate;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApproachVelocityAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a target velocity, a rate and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid ApproachVelocityAction");
			}
			TargetVelocity = Utility.GetVector3FromString(strings[0]);
			// The rate is a single float applied to all three axes, parsed with the invariant
			// culture.
			Rate = Convert.ToSingle(strings[1], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			MinAge = (int)(ageRange.X + 0.5f);
			// Adding 0.5 rounds the bounds to whole ages; 0 or less disables that bound.
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5780))
			{
				return;
			}
			// MinAge is inclusive and MaxAge exclusive: 2 and 5 cover ages 2, 3 and 4.
			if (MinAge > 0)
			{
				if (MaxAge > 0)
				{
					for (int i = 0; i < activeParticlesCount; i++)
					{
						int num = activeParticles[i];
						if (particles[num].age >= MinAge && particles[num].age < MaxAge)
						{
							ref Particle reference = ref particles[num];
							// vel moves Rate of the way toward the target. vel (0,0,0), target
							// (4,0,0) and Rate 0.25 give (1,0,0), then (1.75,0,0). velExtend is
							// not touched.
							reference.vel = reference.vel + (TargetVelocity - particles[num].vel) * Rate;
						}
					}
				}
				else
				{
					for (int j = 0; j < activeParticlesCount; j++)
					{
						int num2 = activeParticles[j];
						if (particles[num2].age >= MinAge)
						{
							ref Particle reference2 = ref particles[num2];
							reference2.vel = reference2.vel + (TargetVelocity - particles[num2].vel) * Rate;
						}
					}
				}
			}
			else if (MaxAge > 0)
			{
				for (int k = 0; k < activeParticlesCount; k++)
				{
					int num3 = activeParticles[k];
					if (particles[num3].age < MaxAge)
					{
						ref Particle reference3 = ref particles[num3];
						reference3.vel = reference3.vel + (TargetVelocity - particles[num3].vel) * Rate;
					}
				}
			}
			else
			{
				// With both bounds off, every active particle is eased.
				for (int l = 0; l < activeParticlesCount; l++)
				{
					int num4 = activeParticles[l];
					ref Particle reference4 = ref particles[num4];
					reference4.vel = reference4.vel + (TargetVelocity - particles[num4].vel) * Rate;
				}
			}
		}
	}
}
