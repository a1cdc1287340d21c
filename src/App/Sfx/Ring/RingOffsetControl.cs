/*
 * Pushes each element's position out by an offset in a random direction with a random length,
 * while the base timing reports a positive lifetime. The whole parameter string is one Vector2 of
 * radius bounds. Update draws a radius and two angles from consecutive seed offsets and adds the
 * resulting point to the incoming position.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.Ring
{
	internal class RingOffsetControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RingOffsetControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			this.radiusRange = Utility.GetVector2FromString(parameters);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				float radiusRandom = FastFunctions.Instance.FastRand(seed);
				// A draw of 1 gives X and a draw of 0 gives Y; bounds (1, 3) with a draw of 0.25
				// give 0.25 + 2.25 = 2.5.
				float radius = this.radiusRange.X * radiusRandom + this.radiusRange.Y * (1f - radiusRandom);
				float yawRandom = FastFunctions.Instance.FastRand(seed + 1);
				float pitchRandom = FastFunctions.Instance.FastRand(seed + 2);
				Vector3 offset = Vector3.Zero;
				// Pitch splits the radius between height and the planar part, and yaw turns the
				// planar part, so the offset's length is the radius.
				offset.Z = FastFunctions.Instance.FastSin(pitchRandom * 6.2831855f) * radius;
				float planar = FastFunctions.Instance.FastCos(pitchRandom * 6.2831855f) * radius;
				offset.X = planar * FastFunctions.Instance.FastCos(yawRandom * 6.2831855f);
				offset.Y = planar * FastFunctions.Instance.FastSin(yawRandom * 6.2831855f);
				position += offset;
			}
		}

		private Vector2 radiusRange;
	}
}
