/*
 * Keeps, for each lightmap ID, a growable list of integer indices. SetLightmapCount starts each
 * pass: it sizes the entry array, creates missing entries and resets their counts. AddIndex then
 * appends indices, and the getters read the counts and values back. Entries and their arrays are
 * kept between passes, so capacity only grows and the memory is reused.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Engine.Scene
{
	/// <summary>
	/// Used for lightmap references.
	/// </summary>
	public class LightmapReferenceCollector
	{
		private LightmapEntry[] references;
		private int lightmapCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLightmapCount(int lightmapCount)
		{
			// The array grows to exactly lightmapCount, and the old entries are copied over so
			// their buffers are kept.
			if (references.Length < lightmapCount)
			{
				LightmapEntry[] newReferences = new LightmapEntry[lightmapCount];
				references.CopyTo(newReferences, 0);

				references = newReferences;
			}

			for (int i = 0; i < lightmapCount; ++i)
			{
				if (references[i] == null)
				{
					references[i] = new LightmapEntry();
				}
				// Only the first lightmapCount entries are reset; Reset keeps the index buffer and
				// only zeroes the count.
				references[i].Reset();
			}

			this.lightmapCount = lightmapCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void AddIndex(int lightmapID, int index)
		{
			references[lightmapID].AddReference(index);
		}

    public int LightMapCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.lightmapCount;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public int GetLightmapReferenceCount(int lightmapID)
		{
			return this.references[lightmapID].ReferenceCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public int GetLightmapReference(int lightmapID, int refIndex)
		{
			// Valid refIndex values run from 0 to GetLightmapReferenceCount(lightmapID) - 1.
			return this.references[lightmapID].ReferenceIndices[refIndex];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public LightmapReferenceCollector()
		{
			references = new LightmapEntry[16];
		}

		class LightmapEntry
		{
			public int[] ReferenceIndices;
			public int ReferenceCount;

			[MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset()
			{
				this.ReferenceCount = 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
    public void AddReference(int val)
			{
				// The buffer doubles when full: it starts at 4, and the fifth add grows it to 8.
				if (ReferenceCount >= ReferenceIndices.Length)
				{
					int[] newIndex = new int[ReferenceIndices.Length * 2];
					ReferenceIndices.CopyTo(newIndex, 0);
					ReferenceIndices = newIndex;
				}

				ReferenceIndices[ReferenceCount] = val;
				ReferenceCount++;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
    public LightmapEntry()
			{
				this.ReferenceIndices = new int[4];
			}
		}
	}
}
