/*
 * Eases each element's rotation toward a target built from seeded random draws: an axis blended
 * per component between two bounds, and an angle between two limits. The target is rebuilt from
 * the same seed offsets on every update. The blend weight is one over the remaining lifetime from
 * the base timing.
 */
using System;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.RandomAxisSpin
{
	internal class RandomAxisSpinControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RandomAxisSpinControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			// Expects the lowest and highest axis, then the angle range "min,max" in radians.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid RandomAxisSpinControl");
			}
			this.minAxis = Utility.GetVector3FromString(parts[0]);
			this.maxAxis = Utility.GetVector3FromString(parts[1]);
			Vector2 angleRange = Utility.GetVector2FromString(parts[2]);
			this.minAngle = angleRange.X;
			this.maxAngle = angleRange.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// Each component and the angle take their own draw from consecutive seed offsets,
				// so the axis can land anywhere in the box between the bounds, not only on the
				// line between them.
				float randomX = FastFunctions.Instance.FastRand(seed);
				float randomY = FastFunctions.Instance.FastRand(seed + 1);
				float randomZ = FastFunctions.Instance.FastRand(seed + 2);
				float randomAngle = FastFunctions.Instance.FastRand(seed + 3);
				Vector3 axis = Vector3.Zero;
				axis.X = this.minAxis.X * (1f - randomX) + this.maxAxis.X * randomX;
				axis.Y = this.minAxis.Y * (1f - randomY) + this.maxAxis.Y * randomY;
				axis.Z = this.minAxis.Z * (1f - randomZ) + this.maxAxis.Z * randomZ;
				// Normalizing a zero vector would divide by zero, so a zero axis is left as it is.
				if (axis != Vector3.Zero)
				{
					axis.Normalize();
				}
				float angle = this.minAngle * (1f - randomAngle) + this.maxAngle * randomAngle;
				Quaternion target = default(Quaternion);
				Quaternion.CreateFromAxisAngle(ref axis, angle, out target);
				// The weight grows as the window closes: lifetime 4 moves the rotation a quarter
				// of the way, and lifetime 1 reaches the target.
				float amount = 1f / (float)lifetime;
				rotation = Quaternion.Lerp(rotation, target, amount);
			}
		}

		private Vector3 minAxis;

		private Vector3 maxAxis;

		private float minAngle;

		private float maxAngle;
	}
}
