/*
 * Rotates each element about a fixed axis by an angle that depends on its place in the batch, so
 * index over count spreads the elements across a sweep. The constructor parses the axis and an
 * optional start and sweep in degrees. Update asks the base timing for a lifetime and, while it is
 * positive, composes the spin onto the incoming rotation.
 */
using System;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.AxisSpin
{
	internal class AxisSpinControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AxisSpinControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			// At least an axis group is required; a second group gives the start angle and the
			// sweep in degrees.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 1)
			{
				throw new Exception(FeatureSwitches.FeatureFlags.GetMessage(160000));
			}
			this.preMultiply = preMultiply;
			this.axis = Utility.GetVector3FromString(parts[0]);
			if (parts.Length > 1)
			{
				this.angleRange = Utility.GetVector2FromString(parts[1]);
				return;
			}
			// With no second group the sweep is a full turn starting from zero.
			this.angleRange = new Vector2(0f, 360f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				float radians;
				if (this.angleRange != Vector2.Zero)
				{
					// The start plus this index's share of the sweep; e.g. (90, 180) with index 1
					// of 4 gives 90° + 45° = 135°.
					radians = MathHelper.ToRadians(this.angleRange.X) + MathHelper.ToRadians(this.angleRange.Y) * (float)index / (float)count;
				}
				else
				{
					radians = 6.2831855f * (float)index / (float)count;
				}
				Quaternion spin;
				Quaternion.CreateFromAxisAngle(ref this.axis, radians, out spin);
				// Quaternion products don't commute, so the flag decides whether the spin goes
				// before or after the existing rotation.
				if (this.preMultiply)
				{
					rotation = spin * rotation;
					return;
				}
				rotation *= spin;
			}
		}

		private bool preMultiply;

		private Vector3 axis;

		private Vector2 angleRange;
	}
}
