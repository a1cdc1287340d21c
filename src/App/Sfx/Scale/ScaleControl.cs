/*
 * Multiplies each element's scale by a fixed factor parsed from the parameter string, on every
 * update while the base timing reports a positive lifetime.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.Scale
{
	internal class ScaleControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScaleControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			try
			{
				// If parsing throws, the exception is swallowed and the factor keeps its default
				// of zero, so an active control scales elements to zero.
				this.scaleFactor = Convert.ToSingle(parameters, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// Applied to the incoming scale on each call, so repeated calls on the same value
				// compound.
				scale = scale * this.scaleFactor;
			}
		}

		private float scaleFactor;
	}
}
