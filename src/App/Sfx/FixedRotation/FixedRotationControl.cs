/*
 * Applies a constant rotation step, built once from an axis and an angle in degrees, to each
 * element's rotation on every update while the base timing reports a positive lifetime. The step
 * is composed onto whatever rotation comes in, so repeated calls on the same rotation keep turning
 * it.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.FixedRotation
{
	internal class FixedRotationControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FixedRotationControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			this.preMultiply = preMultiply;
			string[] parts;
			// Both an axis group and an angle group are required.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 2)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.GetMessage(160096));
			}
			Vector3 axis = Utility.GetVector3FromString(parts[0]);
			float angle = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
			angle = MathHelper.ToRadians(angle);
			// The quaternion is built once here, so Update does no trigonometry.
			Quaternion.CreateFromAxisAngle(ref axis, angle, out this.rotationStep);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// The flag picks the side of the product; the two orders give different results
				// for non-commuting quaternions.
				if (this.preMultiply)
				{
					rotation = this.rotationStep * rotation;
					return;
				}
				rotation *= this.rotationStep;
			}
		}

		private bool preMultiply;

		private Quaternion rotationStep;
	}
}
