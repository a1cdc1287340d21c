/*
 * Multiplies the velocity of each active particle, component by component, by a fixed scale
 * whenever its current speed lies inside a range. There is no age window here. The speed test uses
 * squared lengths, and both vel and velExtend are scaled. All of this happens only when
 * FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5804) returns true.
 */
using System;
using System.Globalization;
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
namespace App.Particles.SpeedRange
{
	internal class ScaleVelocityInSpeedRangeAction : ParticleActionBase
	{
		/// <summary>
		/// Both limits are used as squared speeds: a range of 2 to 5 units is given as 4 and 25.
		/// </summary>
		public float MinSpeedSquared;

		public float MaxSpeedSquared;

		public Vector3 Scale;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetSortLayer()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScaleVelocityInSpeedRangeAction(SFXDataTable sfxData, int index, int flag, int simulationStepOffset, string paramString)
			: base(index, flag, simulationStepOffset)
		{
			string[] strings;
			if (!Utility.SplitStringGroup(paramString, out strings) || strings.Length < 3)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(166666));
			}
			Scale = Utility.GetVector3FromString(strings[0]);
			// The scale comes first, then the two squared limits, all parsed with the invariant
			// culture.
			MinSpeedSquared = Convert.ToSingle(strings[1], CultureInfo.InvariantCulture);
			MaxSpeedSquared = Convert.ToSingle(strings[2], CultureInfo.InvariantCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Execute(SFXDataTable sfxData, ref ParticleSystemState state, Particle[] particles, int[] activeParticles, ref int activeParticlesCount, bool isForwardCall)
		{
			if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(5804))
			{
				for (int i = 0; i < activeParticlesCount; i++)
				{
					int num = activeParticles[i];
					// Only vel's squared length is tested; velExtend does not count toward the
					// speed.
					Vector3.Dot(ref particles[num].vel, ref particles[num].vel, out var result);
					// Both ends are inclusive. vel (3,4,0) has a squared speed of 25; with the
					// range 16 to 36 and Scale (0.5,0.5,1) it becomes (1.5,2,0). Its squared speed
					// is then 6.25, below 16, so the next call leaves it alone.
					if (!(result < MinSpeedSquared) && !(result > MaxSpeedSquared))
					{
						// The ref/out form of Multiply writes the product back into the same
						// field.
						Vector3.Multiply(ref particles[num].vel, ref Scale, out particles[num].vel);
						Vector3.Multiply(ref particles[num].velExtend, ref Scale, out particles[num].velExtend);
					}
				}
			}
		}
	}
}
