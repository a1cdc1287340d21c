/*
 * Eases each active particle's size toward a target size on every Execute call, with a separate
 * rate for width and height, for particles inside an age window. The constructor parses the
 * target, the rates and the age range. Execute returns at once when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5772) returns true. Otherwise it uses one of four loops
 * chosen by which age bounds are active.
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
namespace App.Particles.SizeApproach
{
	internal class ApproachSizeAction : ParticleActionBase
	{
		public Vector2 TargetSize;

		public Vector2 Rate;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApproachSizeAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a target size "w h", rates "w h" and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid ApproachSizeAction");
			}
			TargetSize = Utility.GetVector2FromString(strings[0]);
			// The rate is a vector, so width and height can converge at different speeds.
			Rate = Utility.GetVector2FromString(strings[1]);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			MinAge = (int)(ageRange.X + 0.5f);
			// Rounded by adding 0.5 before the cast; a bound of 0 or less is switched off.
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5772))
			{
				return;
			}
			// The lower age bound is inclusive and the upper one exclusive.
			if (MinAge > 0)
			{
				if (MaxAge > 0)
				{
					for (int i = 0; i < activeParticlesCount; i++)
					{
						int num = activeParticles[i];
						if (particles[num].age >= MinAge && particles[num].age < MaxAge)
						{
							Vector2 vector = TargetSize - particles[num].size;
							// Each axis is scaled on its own. Size (10,10), target (20,0) and Rate
							// (0.5,0.1) give a gap of (10,-10) and a new size of (15,9).
							particles[num].size += new Vector2(vector.X * Rate.X, vector.Y * Rate.Y);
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
							Vector2 vector2 = TargetSize - particles[num2].size;
							particles[num2].size += new Vector2(vector2.X * Rate.X, vector2.Y * Rate.Y);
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
						Vector2 vector3 = TargetSize - particles[num3].size;
						particles[num3].size += new Vector2(vector3.X * Rate.X, vector3.Y * Rate.Y);
					}
				}
			}
			else
			{
				// Without bounds, every active particle's size is eased.
				for (int l = 0; l < activeParticlesCount; l++)
				{
					int num4 = activeParticles[l];
					Vector2 vector4 = TargetSize - particles[num4].size;
					particles[num4].size += new Vector2(vector4.X * Rate.X, vector4.Y * Rate.Y);
				}
			}
		}
	}
}
