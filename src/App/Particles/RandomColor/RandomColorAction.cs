/*
 * Replaces the RGB colour of every active particle inside an age window with a random point
 * between ColorA and ColorB. One random number is drawn per Execute call, so all particles updated
 * in that call get the same colour. Alpha is carried over from each particle. All of this happens
 * only when FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5748) returns true.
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
namespace App.Particles.RandomColor
{
	internal class RandomColorAction : ParticleActionBase
	{
		public Vector3 ColorA;

		public Vector3 ColorB;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RandomColorAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects two colours and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid RandomColorAction");
			}
			// Two RGB endpoints are read, and the random colour lies on the straight line between
			// them.
			ColorA = Utility.GetVector3FromString(strings[0]);
			ColorB = Utility.GetVector3FromString(strings[1]);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			// Rounded by adding 0.5 before the cast; a result of 0 or less disables that bound.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5748))
			{
				float s = FastFunctions.Instance.FastRand();
				// A single blend factor applies to all channels. ColorA (1,0,0), ColorB (0,0,1)
				// and s 0.5 give (0.5,0,0.5), never an independent mix per channel.
				Vector3 vector = ColorA * (1f - s) + ColorB * s;
				// MinAge counts as inclusive and MaxAge as exclusive, and each is active only when
				// positive.
				if (MinAge > 0)
				{
					if (MaxAge > 0)
					{
						for (int i = 0; i < activeParticlesCount; i++)
						{
							int num = activeParticles[i];
							if (particles[num].age >= MinAge && particles[num].age < MaxAge)
							{
								// The colour is rebuilt with the particle's own W, so only RGB is
								// replaced.
								particles[num].color = new Vector4(vector.X, vector.Y, vector.Z, particles[num].color.W);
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
								particles[num2].color = new Vector4(vector.X, vector.Y, vector.Z, particles[num2].color.W);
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
							particles[num3].color = new Vector4(vector.X, vector.Y, vector.Z, particles[num3].color.W);
						}
					}
				}
				else
				{
					for (int l = 0; l < activeParticlesCount; l++)
					{
						int num4 = activeParticles[l];
						particles[num4].color = new Vector4(vector.X, vector.Y, vector.Z, particles[num4].color.W);
					}
				}
			}
		}
	}
}
