/*
 * Steers active particles inside an age window toward a point read from the effect's data table on
 * every Execute call. For each matching particle, the squared distance to the point decides
 * between snapping the particle onto the point and setting velExtend to a vector of fixed speed
 * aimed at it. The target is fetched anew on each call through TargetDataKey, so a point that
 * changes in sfxData is followed. All of this happens only when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5800) returns true.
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
namespace App.Particles.AttractToPoint
{
	internal class AttractToPointAction : ParticleActionBase
	{
		public int MinAge;

		public int MaxAge;

		public float Speed;

		/// <summary>
		/// This is compared against a squared distance, so it must be given squared: to arrive
		/// within 0.5 units, write 0.25.
		/// </summary>
		public float ArriveThresholdSquared;

		public int TargetDataKey;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttractToPointAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a data-table handle, a speed, a squared arrival distance and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 4)
			{
				throw new Exception("Invalid AttractToPointAction");
			}
			// The first group is parsed as an integer key, which Execute later passes to
			// sfxData.GetData.
			TargetDataKey = Convert.ToInt32(strings[0], System.Globalization.CultureInfo.InvariantCulture);
			Speed = Convert.ToSingle(strings[1], System.Globalization.CultureInfo.InvariantCulture);
			ArriveThresholdSquared = Convert.ToSingle(strings[2], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ageRange = Utility.GetVector2FromString(strings[3]);
			// Adding 0.5 rounds non-negative bounds to the nearest integer; 0 or less disables
			// that bound.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5800))
			{
				// The target is looked up once per call, and every particle in the loops below
				// uses the same value.
				Vector3 targetPosition = Vector3.Zero;
				sfxData.GetData(TargetDataKey, ref targetPosition);
				if (MinAge > 0)
				{
					if (MaxAge > 0)
					{
						for (int i = 0; i < activeParticlesCount; i++)
						{
							int num = activeParticles[i];
							if (particles[num].age >= MinAge && particles[num].age < MaxAge)
							{
								Vector3 vector = targetPosition - particles[num].pos;
								// Comparing squared lengths avoids a square root. A particle at
								// (0,0,0) with target (3,4,0) and threshold 1 gives a dot product
								// of 25, so it is not snapped. Its normalised direction
								// (0.6,0.8,0) times Speed 2 gives velExtend (1.2,1.6,0).
								if (Vector3.Dot(vector, vector) <= ArriveThresholdSquared)
								{
									// Within the threshold the particle is placed exactly on the
									// target, and its velExtend is left as it was.
									particles[num].pos = targetPosition;
								}
								else
								{
									vector.Normalize();
									// velExtend is overwritten, not added to, so the pull's
									// strength is always Speed whatever earlier calls set; vel is
									// not changed.
									particles[num].velExtend = vector * Speed;
								}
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
								Vector3 vector2 = targetPosition - particles[num2].pos;
								if (Vector3.Dot(vector2, vector2) <= ArriveThresholdSquared)
								{
									particles[num2].pos = targetPosition;
								}
								else
								{
									vector2.Normalize();
									particles[num2].velExtend = vector2 * Speed;
								}
							}
						}
					}
					// Returning here keeps the MaxAge-only loop and the unbounded loop below from
					// also running.
					return;
				}
				if (MaxAge > 0)
				{
					for (int k = 0; k < activeParticlesCount; k++)
					{
						int num3 = activeParticles[k];
						if (particles[num3].age < MaxAge)
						{
							Vector3 vector3 = targetPosition - particles[num3].pos;
							if (Vector3.Dot(vector3, vector3) <= ArriveThresholdSquared)
							{
								particles[num3].pos = targetPosition;
							}
							else
							{
								vector3.Normalize();
								particles[num3].velExtend = vector3 * Speed;
							}
						}
					}
					return;
				}
				// Both bounds are off, so every active particle is attracted.
				for (int l = 0; l < activeParticlesCount; l++)
				{
					int num4 = activeParticles[l];
					Vector3 vector4 = targetPosition - particles[num4].pos;
					if (Vector3.Dot(vector4, vector4) <= ArriveThresholdSquared)
					{
						particles[num4].pos = targetPosition;
					}
					else
					{
						vector4.Normalize();
						particles[num4].velExtend = vector4 * Speed;
					}
				}
			}
		}
	}
}
