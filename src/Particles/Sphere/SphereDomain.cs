/*
 * Describes a solid sphere or a spherical shell around Center. Within tests squared distance
 * against the inner and outer radii. Generate picks a random direction and then a radius, or uses
 * Radius alone when both radii match.
 */
using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Sphere;
using System.Runtime.CompilerServices;

namespace Particles.Sphere
{
	/// <summary>
	/// Sample sphere particle domain.
	/// </summary>
	class SphereDomain : IParticleDomain
	{
		public Vector3 Center;
		public float Radius;
		public float MinRadius;
		public float MaxRadiusSquared;
		public float MinRadiusSquared;
		public float RadiusRange;
		public bool OnSurface;

		/// <summary>
		/// Specify the centre and the radius, then an optional inner radius, delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SphereDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 2)
			{
				throw new System.Exception("Invalid SphereDomain");
			}
			Center = Engine.Base.Utility.GetVector3FromString(parts[0]);
			Radius = System.Convert.ToSingle(parts[1], System.Globalization.CultureInfo.InvariantCulture);
			// The inner radius is optional and defaults to 0, which gives a full ball.
			MinRadius = parts.Length > 2 ? System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0f;
			MaxRadiusSquared = Radius * Radius;
			MinRadiusSquared = MinRadius * MinRadius;
			RadiusRange = Radius - MinRadius;
			// OnSurface is set when both radii are equal, so every generated point lands exactly
			// at Radius.
			OnSurface = MinRadius == Radius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			Vector3 pointToCenter = point - Center;
			float distanceSquared = Vector3.Dot(pointToCenter, pointToCenter);
			// Squared distances avoid a square root. With radius 2 and inner radius 1, a point 1.5
			// away gives 2.25, which lies between 1 and 4, so it is inside.
			return distanceSquared <= MaxRadiusSquared && distanceSquared >= MinRadiusSquared;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Uniform distribution.
			do
			{
				// Points in the unit cube centred on the origin are kept only if they fall within
				// radius 0.5. After normalizing, this rejection gives directions spread evenly
				// over the sphere instead of bunching toward the cube's corners.
				point = new Vector3(
					Engine.Base.FastFunctions.Instance.FastRand() - 0.5f,
					Engine.Base.FastFunctions.Instance.FastRand() - 0.5f,
					Engine.Base.FastFunctions.Instance.FastRand() - 0.5f);
			} while (Vector3.Dot(point, point) > 0.5f * 0.5f);
			point.Normalize();

			if (OnSurface)
			{
				point = Center + point * Radius;
			}
			else
			{
				// The radius is linear between MinRadius and Radius. With radii 1 and 3, a random
				// value of 0.5 gives 2.
				point = Center + point * (MinRadius + Engine.Base.FastFunctions.Instance.FastRand() * RadiusRange);
			}
		}
	}
}
