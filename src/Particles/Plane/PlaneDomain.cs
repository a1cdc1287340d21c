using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Plane;
using System;
using System.Runtime.CompilerServices;


namespace Particles.Plane
{
	/// <summary>
	/// Sample plane particle domain.
	/// </summary>
	class PlaneDomain : IParticleDomain
	{
		public Vector3 Point;
		public Vector3 Normal;
		public float Offset;

		/// <summary>
		/// Plane particle domain.
		/// </summary>
		/// <param name="values">Specify "x y z" and "nx ny nz" delimited by a
		/// comma.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public PlaneDomain(string values)
		{
			string[] stringValues;
			if (!Engine.Base.Utility.SplitStringGroup(values, out stringValues) ||
				stringValues.Length < 2)
			{
				throw new Exception("Plane particle domain must specify , delimited vectors.");
			}

			Vector3 point = Engine.Base.Utility.GetVector3FromString(stringValues[0]);
			Vector3 normal = Engine.Base.Utility.GetVector3FromString(stringValues[1]);

			Point = point;
			Normal = normal;
			// Normal must be unit length so that Dot(Normal, p) + Offset is a signed distance. A
			// zero normal cannot be normalized and gives non-finite components.
			Normal.Normalize();

			// Offset puts Point on the plane: Dot(Normal, Point) + Offset is 0. For Point (0,5,0)
			// and normal (0,1,0), Offset is -5.
			Offset = -Vector3.Dot(Point, Normal);
		}

		/// <summary>
		/// Returns true if the point lies on or in front of the plane.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			return Vector3.Dot(Normal, point) + Offset >= 0;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Every generated particle starts at the single stored point rather than spread across
			// the plane.
			point = Point;
		}
	}
}
