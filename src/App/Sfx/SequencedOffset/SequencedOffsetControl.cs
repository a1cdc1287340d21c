/*
 * Gives each element index a fixed position offset, taken in turn from a list parsed from the
 * parameter groups, and adds it while the base timing reports a positive lifetime. The dictionary
 * records which offset each index got, so an element keeps the same offset on every later update.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.SequencedOffset
{
	internal class SequencedOffsetControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SequencedOffsetControl(SFXData[] data, int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval, bool preMultiply, string parameters) : base(startTime, startTimeRandom, duration, durationRandom, repeatInterval)
		{
			this.offsets = new List<Vector3>();
			this.assignedOffsets = new Dictionary<int, Vector3>();
			string[] parts;
			// If the groups parse but are empty, the list stays empty and every index gets a zero
			// offset.
			if (!Utility.SplitStringGroup(parameters, out parts))
			{
				throw new Exception(FeatureSwitches.FeatureFlags.GetMessage(160192));
			}
			for (int partIndex = 0; partIndex < parts.Length; partIndex++)
			{
				this.offsets.Add(Utility.GetVector3FromString(parts[partIndex]));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				// The first index seen gets offsets[0] whatever its value. Assignments persist
				// across cycles, and indices beyond the number of offsets wrap around the list.
				if (!this.assignedOffsets.ContainsKey(index))
				{
					// With offsets A and B and indices first seen in the order 5, 2, 7, those
					// indices get A, B and A.
					this.assignedOffsets.Add(index, this.offsets.Count > 0 ? this.offsets[this.assignedOffsets.Count % this.offsets.Count] : Vector3.Zero);
				}
				position += this.assignedOffsets[index];
			}
		}

		private List<Vector3> offsets;

		private Dictionary<int, Vector3> assignedOffsets;
	}
}
