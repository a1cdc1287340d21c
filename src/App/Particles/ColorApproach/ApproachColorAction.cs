/*
 * Eases the RGB part of each active particle's colour toward a target colour by a fixed fraction
 * per Execute call, for particles inside an age window. Here the work runs only when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5740) returns false, the opposite of the check in some
 * of the neighbouring actions. The constructor supplies the target, the rate and rounded age
 * bounds. Execute branches into four loops by which bounds are active.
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
namespace App.Particles.ColorApproach
{
	internal class ApproachColorAction : ParticleActionBase
	{
		public Vector3 TargetColor;

		public float Rate;

		public int MinAge;

		public int MaxAge;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApproachColorAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			// Expects a target colour, a rate and an age range.
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception("Invalid ApproachColorAction");
			}
			// The first group is parsed as an RGB triple, so alpha is not part of the target.
			TargetColor = Utility.GetVector3FromString(strings[0]);
			Rate = Convert.ToSingle(strings[1], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ageRange = Utility.GetVector2FromString(strings[2]);
			// Rounded by adding 0.5 before the cast; a bound of 0 or less is switched off.
			MinAge = (int)(ageRange.X + 0.5f);
			MaxAge = (int)(ageRange.Y + 0.5f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (!FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5740))
			{
				// MinAge is inclusive and MaxAge exclusive: 1 and 4 cover ages 1, 2 and 3.
				if (MinAge > 0)
				{
					if (MaxAge > 0)
					{
						for (int i = 0; i < activeParticlesCount; i++)
						{
							int num = activeParticles[i];
							if (particles[num].age >= MinAge && particles[num].age < MaxAge)
							{
								// The gap is taken per channel from the current colour. Red 0.2
								// with target red 1.0 and Rate 0.5 gives a gap of 0.8 and a new
								// red of 0.6, then 0.8 on the next call.
								Vector3 vector = new Vector3(TargetColor.X - particles[num].color.X, TargetColor.Y - particles[num].color.Y, TargetColor.Z - particles[num].color.Z);
								ref Particle reference = ref particles[num];
								// The added vector has W 0, so the particle's alpha stays exactly
								// as it was.
								reference.color = reference.color + new Vector4(vector * Rate, 0f);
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
								Vector3 vector2 = new Vector3(TargetColor.X - particles[num2].color.X, TargetColor.Y - particles[num2].color.Y, TargetColor.Z - particles[num2].color.Z);
								ref Particle reference2 = ref particles[num2];
								reference2.color = reference2.color + new Vector4(vector2 * Rate, 0f);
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
							Vector3 vector3 = new Vector3(TargetColor.X - particles[num3].color.X, TargetColor.Y - particles[num3].color.Y, TargetColor.Z - particles[num3].color.Z);
							ref Particle reference3 = ref particles[num3];
							reference3.color = reference3.color + new Vector4(vector3 * Rate, 0f);
						}
					}
				}
				else
				{
					// With no active bounds, every active particle's colour is eased.
					for (int l = 0; l < activeParticlesCount; l++)
					{
						int num4 = activeParticles[l];
						Vector3 vector4 = new Vector3(TargetColor.X - particles[num4].color.X, TargetColor.Y - particles[num4].color.Y, TargetColor.Z - particles[num4].color.Z);
						ref Particle reference4 = ref particles[num4];
						reference4.color = reference4.color + new Vector4(vector4 * Rate, 0f);
					}
				}
			}
		}
	}
}
