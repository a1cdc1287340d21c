/*
 * Adds a fixed velocity offset to every active particle whose age falls inside a configured
 * window, each time Execute runs. The constructor parses paramString into the offset and a rounded
 * age range. Execute then picks one of four loops according to which age bounds are switched on,
 * so the bound checks are not re-decided per particle. All of this happens only when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5792) returns true.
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
namespace App.Particles.AddVelocity
{
	internal class AddVelocityAction : ParticleActionBase
	{
		public int MinAge;

		public int MaxAge;

		public Vector3 Velocity;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			// Sort layer 2 is shared by all the per-particle modifiers in these files; the domain
			// setters return -1.
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AddVelocityAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			Vector2 ageRange = Vector2.Zero;
			string[] strings;
			// The first group becomes the velocity vector and the second the age range. A failed
			// split or fewer than two groups throws.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 2)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(166448));
			}
			Velocity = Utility.GetVector3FromString(strings[0]);
			ageRange = Utility.GetVector2FromString(strings[1]);
			// Adding 0.5 before the cast rounds non-negative ages to the nearest whole number, so
			// 2.4 gives 2 and 2.5 gives 3. A bound that ends up 0 or less switches that side of
			// the window off in Execute.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5792))
			{
				// MinAge is an inclusive lower bound and MaxAge an exclusive upper bound; ages 3
				// and 8 affect particles aged 3 to 7.
				if (MinAge > 0)
				{
					if (MaxAge > 0)
					{
						for (int i = 0; i < activeParticlesCount; i++)
						{
							// Only the first activeParticlesCount slots of activeParticles are
							// read, and each one holds an index into particles.
							int num = activeParticles[i];
							if (particles[num].age >= MinAge && particles[num].age < MaxAge)
							{
								ref Particle reference = ref particles[num];
								// The offset is added rather than assigned, so it builds up over
								// calls: with Velocity (0,-1,0), three calls lower vel.Y by 3.
								reference.vel = reference.vel + Velocity;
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
								reference2.vel = reference2.vel + Velocity;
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
							reference3.vel = reference3.vel + Velocity;
						}
					}
				}
				else
				{
					// With both bounds off, every active particle gets the offset.
					for (int l = 0; l < activeParticlesCount; l++)
					{
						int num4 = activeParticles[l];
						ref Particle reference4 = ref particles[num4];
						reference4.vel = reference4.vel + Velocity;
					}
				}
			}
		}
	}
}
