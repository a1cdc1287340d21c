/*
 * Eases each element's rotation toward one fixed orientation, built once from an axis and an angle
 * in degrees, while the base timing reports a positive lifetime.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.TargetRotation
{
	internal class TargetRotationControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TargetRotationControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 2)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.GetMessage(160064));
			}
			Vector3 axis = Utility.GetVector3FromString(parts[0]);
			float angle = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
			angle = MathHelper.ToRadians(angle);
			Quaternion.CreateFromAxisAngle(ref axis, angle, out this.targetRotation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// The weight is one over the ticks left: lifetime 4 moves a quarter of the
				// remaining way and lifetime 1 reaches the target. An open-ended window reports
				// int.MaxValue, which gives a near-zero weight.
				float amount = 1f / (float)lifetime;
				rotation = Quaternion.Lerp(rotation, this.targetRotation, amount);
			}
		}

		private Quaternion targetRotation;
	}
}
