/*
 * Composes a seeded random spin onto each element's rotation while the base timing reports a
 * positive lifetime. The axis is blended per component between two bounds and normalized, and the
 * angle lies between two limits. When the blended axis comes out zero, a random direction built
 * from yaw and pitch draws takes its place. The preMultiply flag picks the side of the product.
 */
using System;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.RandomRotation
{
	internal class RandomRotationControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RandomRotationControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			// Expects the lowest and highest axis, then the angle range "min,max" in radians.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid RandomRotationControl");
			}
			this.preMultiply = preMultiply;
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
				float randomX = FastFunctions.Instance.FastRand(seed);
				float randomY = FastFunctions.Instance.FastRand(seed + 1);
				float randomZ = FastFunctions.Instance.FastRand(seed + 2);
				Vector3 axis = Vector3.Zero;
				axis.X = this.minAxis.X * (1f - randomX) + this.maxAxis.X * randomX;
				axis.Y = this.minAxis.Y * (1f - randomY) + this.maxAxis.Y * randomY;
				axis.Z = this.minAxis.Z * (1f - randomZ) + this.maxAxis.Z * randomZ;
				// This zero check guards Normalize, and the same case later selects the
				// random-direction branch.
				if (axis != Vector3.Zero)
				{
					axis.Normalize();
				}
				float randomAngle = FastFunctions.Instance.FastRand(seed + 3);
				float angle = this.minAngle * (1f - randomAngle) + this.maxAngle * randomAngle;
				Quaternion spin;
				// Setting both axis bounds to zero always takes this branch; it alone uses the
				// draws at seed+4 and seed+5.
				if (axis == Vector3.Zero)
				{
					float randomYaw = FastFunctions.Instance.FastRand(seed + 4);
					float randomPitch = FastFunctions.Instance.FastRand(seed + 5);
					// Yaw spans a full turn and pitch half a turn. The vector below is built as a
					// unit-length direction from these spherical angles.
					float yaw = 6.2831855f * randomYaw;
					float pitch = 3.1415927f * randomPitch;
					float pitchCos = FastFunctions.Instance.FastCos(pitch);
					Vector3 randomAxis = new Vector3(FastFunctions.Instance.FastCos(yaw) * pitchCos, FastFunctions.Instance.FastSin(yaw) * pitchCos, FastFunctions.Instance.FastSin(pitch));
					Quaternion.CreateFromAxisAngle(ref randomAxis, angle, out spin);
				}
				else
				{
					Quaternion.CreateFromAxisAngle(ref axis, angle, out spin);
				}
				// The two products give different results for non-commuting quaternions.
				if (this.preMultiply)
				{
					rotation = spin * rotation;
					return;
				}
				rotation *= spin;
			}
		}

		private bool preMultiply;

		private Vector3 minAxis;

		private Vector3 maxAxis;

		private float minAngle;

		private float maxAngle;
	}
}
