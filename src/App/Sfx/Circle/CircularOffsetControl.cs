/*
 * Shifts each element's position onto a circle spanned by two axes, with the element's angle set
 * by its index in the batch. The radius, axes and optional range are parsed once. Update adds the
 * offset only while the base lifetime is positive, so the shift is relative to the incoming
 * position.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.Circle
{
	internal class CircularOffsetControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CircularOffsetControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			// Expects the radius, the two axes of the circle's plane and an optional start and sweep in degrees.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid CircularOffsetControl");
			}
			this.radius = System.Convert.ToSingle(parts[0], System.Globalization.CultureInfo.InvariantCulture);
			this.axisX = Utility.GetVector3FromString(parts[1]);
			this.axisY = Utility.GetVector3FromString(parts[2]);
			if (parts.Length > 3)
			{
				// With no fourth group the range stays zero, which selects the even full-circle
				// spread below.
				this.angleRange = Utility.GetVector2FromString(parts[3]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				float angle;
				if (this.angleRange != Vector2.Zero)
				{
					angle = MathHelper.ToRadians(this.angleRange.X) + MathHelper.ToRadians(this.angleRange.Y) * (float)index / (float)count;
				}
				else
				{
					// Spreads the elements evenly over a full turn: index 1 of 4 gives π/2.
					angle = 6.2831855f * (float)index / (float)count;
				}
				float sin = FastFunctions.Instance.FastSin(angle) * this.radius;
				float cos = FastFunctions.Instance.FastCos(angle) * this.radius;
				// The axes are used as given, so their lengths stretch the circle; radius 2 with
				// unit X and Y axes at π/2 gives (0, 2, 0).
				Vector3 offset = this.axisX * cos + this.axisY * sin;
				position += offset;
			}
		}

		private float radius;

		private Vector3 axisX;

		private Vector3 axisY;

		private Vector2 angleRange;
	}
}
