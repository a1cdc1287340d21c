/*
 * Moves each element's scale, not its position, toward a fixed target vector parsed from the
 * parameter string, covering a share of the gap on each update.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.SeekTarget
{
	internal class SeekTargetControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SeekTargetControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			this.target = Utility.GetVector3FromString(parameters);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				Vector3 step = Vector3.Zero;
				step = this.target - scale;
				// The gap is divided by the ticks left, so lifetime 1 lands on the target; scale 1
				// moving toward 3 at lifetime 4 steps by 0.5.
				step /= (float)lifetime;
				scale += step;
			}
		}

		private Vector3 target;
	}
}
