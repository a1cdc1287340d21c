/*
 * Moves each element's position through a fixed affine matrix while the base timing reports a
 * positive lifetime. The constructor builds the matrix once from a translation and an optional
 * axis-angle rotation. Update transforms the incoming position by it, so the rotation pivots about
 * the origin, not about the element.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.MatrixTransform
{
	internal class MatrixTransformControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MatrixTransformControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			string[] parts;
			// Expects a translation, then optionally an axis and an angle in degrees to rotate by first.
			if (!Utility.SplitStringGroup(parameters, out parts) || parts.Length < 1)
			{
				throw new System.Exception("Invalid MatrixTransformControl");
			}
			this.transform = Matrix.CreateTranslation(Utility.GetVector3FromString(parts[0]));
			// A rotation needs both the axis and the angle; with only two groups, the second group
			// is ignored.
			if (parts.Length > 2)
			{
				Vector3 axis = Vector3.Normalize(Utility.GetVector3FromString(parts[1]));
				float angle = MathHelper.ToRadians(System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture));
				// With the rotation on the left, a point is rotated and then shifted: translation
				// (0,0,5) with 90° about Z sends (1,0,0) to (0,1,5).
				this.transform = Matrix.CreateFromAxisAngle(axis, angle) * this.transform;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				position = Vector3.Transform(position, this.transform);
			}
		}

		private Matrix transform;
	}
}
