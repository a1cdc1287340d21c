/*
 * Adds a fixed offset, parsed as one vector from the whole parameter string, to each element's
 * position while the base timing reports a positive lifetime.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.Translate
{
	internal class TranslateControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TranslateControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			this.offset = Utility.GetVector3FromString(parameters);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// Applied to the incoming position on every active update, so the caller decides
				// whether the offsets build up across frames.
				position += this.offset;
			}
		}

		private Vector3 offset;
	}
}
