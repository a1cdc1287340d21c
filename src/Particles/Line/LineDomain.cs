using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Line;
using System;
using System.Runtime.CompilerServices;


namespace Particles.Line
{
	/// <summary>
	/// Sample segment particle domain.
	/// </summary>
	class LineDomain : IParticleDomain
	{
		public Vector3 Start;
		public Vector3 Direction;

		/// <summary>
		/// Segment particle domain.
		/// </summary>
		/// <param name="values">Specify "x1 y1 z1,x2 y2 z2" to form a segment.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public LineDomain(string values)
		{
			// Only the first two comma-separated groups are read; any further groups are ignored.
			string[] stringValues;
			if (!Engine.Base.Utility.SplitStringGroup(values, out stringValues) ||
				stringValues.Length < 2)
			{
				throw new Exception("Segment domain description must specify ,");
			}

			Vector3 point1 = Engine.Base.Utility.GetVector3FromString(stringValues[0]);
			Vector3 point2 = Engine.Base.Utility.GetVector3FromString(stringValues[1]);

			Start = point1;
			// Direction is the full segment vector, not a unit vector, so a random factor in [0,1)
			// spans the whole segment. For "0 0 0,2 0 0" Direction is (2,0,0).
			Direction = point2 - point1;
		}

		/// <summary>
		/// Particle segment domain cannot be within a certain spherical segment.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			// A segment has no volume, so no point is ever reported inside.
			return false;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			point = Start + Direction * Engine.Base.FastFunctions.Instance.FastRand();
		}
	}
}
