/*
 * Gives every active particle inside an age window a random alpha between MinAlpha and MaxAlpha.
 * One random number is drawn per Execute call, so all particles updated in that call get the same
 * alpha, and the next call may pick another. All of this happens only when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5764) returns true.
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
namespace App.Particles.RandomAlpha
{
	internal class RandomAlphaAction : ParticleActionBase
	{
		public float MinAlpha;

		public float MaxAlpha;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RandomAlphaAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects an alpha range "min,max" and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 2)
			{
				throw new Exception("Invalid RandomAlphaAction");
			}
			// The first group is read as a two-component vector: X is the minimum alpha and Y the
			// maximum.
			Vector2 alphaRange = Utility.GetVector2FromString(strings[0]);
			MinAlpha = alphaRange.X;
			MaxAlpha = alphaRange.Y;
			Vector2 ageRange = Utility.GetVector2FromString(strings[1]);
			// Adding 0.5 before truncation rounds the bounds, so 2.6 gives 3; a value of 0 or less
			// turns that bound off.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5764))
			{
				float s = FastFunctions.Instance.FastRand();
				// This is a linear blend. With MinAlpha 0.2, MaxAlpha 0.8 and s 0.25, the alpha is
				// 0.2*0.75 + 0.8*0.25 = 0.35. If MinAlpha is above MaxAlpha the mapping simply
				// runs backwards; no clamping is done.
				float num = MinAlpha * (1f - s) + MaxAlpha * s;
				// The lower age bound is inclusive and the upper exclusive.
				if (MinAge > 0)
				{
					if (MaxAge > 0)
					{
						for (int i = 0; i < activeParticlesCount; i++)
						{
							int num2 = activeParticles[i];
							if (particles[num2].age >= MinAge && particles[num2].age < MaxAge)
							{
								// The alpha is assigned outright, replacing any earlier value; RGB
								// is not touched.
								particles[num2].color.W = num;
							}
						}
					}
					else
					{
						for (int j = 0; j < activeParticlesCount; j++)
						{
							int num3 = activeParticles[j];
							if (particles[num3].age >= MinAge)
							{
								particles[num3].color.W = num;
							}
						}
					}
				}
				else if (MaxAge > 0)
				{
					for (int k = 0; k < activeParticlesCount; k++)
					{
						int num4 = activeParticles[k];
						if (particles[num4].age < MaxAge)
						{
							particles[num4].color.W = num;
						}
					}
				}
				else
				{
					for (int l = 0; l < activeParticlesCount; l++)
					{
						int num5 = activeParticles[l];
						particles[num5].color.W = num;
					}
				}
			}
		}
	}
}
