/*
 * Moves the alpha (the W of the colour) of each active particle a fixed fraction of the way toward
 * a target on every Execute call, limited to particles inside an age window. The constructor reads
 * the target, the rate and the age range from paramString. Execute returns at once when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5756) returns true. Otherwise it picks one of four
 * loops by which age bounds are active. Only W is written, so RGB keeps whatever other actions
 * set.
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
namespace App.Particles.AlphaApproach
{
	internal class ApproachAlphaAction : ParticleActionBase
	{
		public float TargetAlpha;

		public float Rate;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApproachAlphaAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a target alpha, a rate and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid ApproachAlphaAction");
			}
			// Parsing with the invariant culture reads "0.5" the same whatever the machine locale;
			// a malformed number makes Convert throw.
			TargetAlpha = Convert.ToSingle(strings[0], System.Globalization.CultureInfo.InvariantCulture);
			Rate = Convert.ToSingle(strings[1], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			// Rounded by adding 0.5 before truncation, so 4.5 becomes 5; a result of 0 or less
			// turns that bound off.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5756))
			{
				return;
			}
			// The lower bound is inclusive and the upper one exclusive, so ages 2 and 6 cover
			// particles aged 2 through 5.
			if (MinAge > 0)
			{
				if (MaxAge > 0)
				{
					for (int i = 0; i < activeParticlesCount; i++)
					{
						int num = activeParticles[i];
						if (particles[num].age >= MinAge && particles[num].age < MaxAge)
						{
							ref Vector4 reference = ref particles[num].color;
							// Each call closes Rate of the remaining gap. With alpha 1, target 0
							// and Rate 0.25, alpha goes to 0.75 and then 0.5625, nearing 0 without
							// reaching it. Rate 1 jumps straight to the target and Rate 0 changes
							// nothing.
							reference.W = reference.W + (TargetAlpha - particles[num].color.W) * Rate;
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
							ref Vector4 reference2 = ref particles[num2].color;
							reference2.W = reference2.W + (TargetAlpha - particles[num2].color.W) * Rate;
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
						ref Vector4 reference3 = ref particles[num3].color;
						reference3.W = reference3.W + (TargetAlpha - particles[num3].color.W) * Rate;
					}
				}
			}
			else
			{
				// No age bounds are active, so every active particle moves toward the target.
				for (int l = 0; l < activeParticlesCount; l++)
				{
					int num4 = activeParticles[l];
					ref Vector4 reference4 = ref particles[num4].color;
					reference4.W = reference4.W + (TargetAlpha - particles[num4].color.W) * Rate;
				}
			}
		}
	}
}
