/*
 * Eases each active particle's rotation speed (rotVel) toward a target by a fixed fraction per
 * Execute call, for particles inside an age window. The constructor parses the target, the rate
 * and the rounded age bounds from paramString. Execute returns at once when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5788) returns true. Otherwise it runs one of four loops
 * chosen by which bounds are active.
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
namespace App.Particles.RotationApproach
{
	internal class ApproachRotationVelocityAction : ParticleActionBase
	{
		public float TargetRotationVelocity;

		public float Rate;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApproachRotationVelocityAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a target rotation speed, a rate and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid ApproachRotationVelocityAction");
			}
			// The target and rate are parsed with the invariant culture, so a dot is always the
			// decimal separator; bad text throws.
			TargetRotationVelocity = Convert.ToSingle(strings[0], System.Globalization.CultureInfo.InvariantCulture);
			Rate = Convert.ToSingle(strings[1], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			MinAge = (int)(ageRange.X + 0.5f);
			// Adding 0.5 rounds the bounds to whole ages; 0 or less means that bound is unused.
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5788))
			{
				return;
			}
			// MinAge is inclusive and MaxAge exclusive: 5 and 10 cover ages 5 to 9.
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
							// The update moves Rate of the gap. rotVel 0, target 2 and Rate 0.1
							// give 0.2 and then 0.38. Nothing is clamped, so Rate 1.5 from 0
							// overshoots to 3.
							reference.rotVel = reference.rotVel + (TargetRotationVelocity - particles[num].rotVel) * Rate;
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
							reference2.rotVel = reference2.rotVel + (TargetRotationVelocity - particles[num2].rotVel) * Rate;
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
						reference3.rotVel = reference3.rotVel + (TargetRotationVelocity - particles[num3].rotVel) * Rate;
					}
				}
			}
			else
			{
				// Both bounds are off, so every active particle is eased.
				for (int l = 0; l < activeParticlesCount; l++)
				{
					int num4 = activeParticles[l];
					ref Particle reference4 = ref particles[num4];
					reference4.rotVel = reference4.rotVel + (TargetRotationVelocity - particles[num4].rotVel) * Rate;
				}
			}
		}
	}
}
