/*
 * Describes a flat annulus around Center, perpendicular to Normal. Initialize orders the radii and
 * builds an orthonormal in-plane frame, RadialU and RadialV. Generate places points in that frame
 * at a random angle and radius. The parameterless constructor leaves every field zero until
 * Initialize is called.
 */
using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Ring;
using System;
using System.Runtime.CompilerServices;

namespace Particles.Ring
{
	/// <summary>
	/// Sample disc particle domain.
	/// </summary>
	class RingDomain : IParticleDomain
	{
		public Vector3 Center;
		public Vector3 Normal;
		public Vector3 RadialU;
		public Vector3 RadialV;
		public float MinRadius;
		public float MaxRadius;
		public float MinRadiusSquared;
		public float MaxRadiusSquared;
		public float RadiusRange;
		public float Offset;

		/// <summary>
		/// Specify the centre, the normal and the outer radius, then an optional inner radius, delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RingDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid RingDomain");
			}
			Vector3 center = Engine.Base.Utility.GetVector3FromString(parts[0]);
			Vector3 normal = Engine.Base.Utility.GetVector3FromString(parts[1]);
			Initialize(ref center, ref normal, System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture), parts.Length > 3 ? System.Convert.ToSingle(parts[3], System.Globalization.CultureInfo.InvariantCulture) : 0f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public RingDomain()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize(ref Vector3 center, ref Vector3 normal, float outerRadius, float innerRadius)
		{
			this.Center = center;
			Vector3.Normalize(ref normal, out this.Normal);

			// The radii are ordered whichever way they are passed. For example, 2 and 5 give
			// MaxRadius 5 and MinRadius 2.
			if (outerRadius > innerRadius)
			{
				this.MaxRadius = outerRadius;
				this.MinRadius = innerRadius;
			}
			else
			{
				this.MaxRadius = innerRadius;
				this.MinRadius = outerRadius;
			}

			this.RadiusRange = this.MaxRadius - this.MinRadius;
			this.MinRadiusSquared = this.MinRadius * this.MinRadius;
			this.MaxRadiusSquared = this.MaxRadius * this.MaxRadius;

			// Determine closest axis to base.
			Vector3 axis0 = Vector3.UnitX;
			// A helper axis is picked that is not nearly parallel to the normal. If its dot
			// product with the normal is above 0.8, UnitY replaces UnitX so the projection below
			// cannot collapse to near zero.
			if (Math.Abs(Vector3.Dot(axis0, this.Normal)) > 0.8)
			{
				axis0 = Vector3.UnitY;
			}

			// Removing the normal's component from the helper axis leaves a vector in the ring's
			// plane, which is then made unit length.
			this.RadialU = axis0 - this.Normal * Vector3.Dot(axis0, this.Normal);
			this.RadialU.Normalize();
			// Normal and RadialU are unit and perpendicular, so their cross product is a third
			// unit vector that completes the in-plane frame.
			Vector3.Cross(ref this.Normal, ref this.RadialU, out this.RadialV);
			// Offset makes Dot(Normal, p) + Offset zero for points on the ring's plane.
			this.Offset = -Vector3.Dot(this.Center, this.Normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			return false;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Uniform distribution.
			float theta = Engine.Base.FastFunctions.Instance.FastRand() * MathHelper.TwoPi;
			// The radius is linear in the random value between MinRadius and MaxRadius. With radii
			// 1 and 3, a value of 0.5 gives 2.
			float radius = this.MinRadius +
				Engine.Base.FastFunctions.Instance.FastRand() * this.RadiusRange;
			float rx = radius * Engine.Base.FastFunctions.Instance.FastCos(theta);
			float ry = radius * Engine.Base.FastFunctions.Instance.FastSin(theta);

			point = this.Center + this.RadialU * rx + this.RadialV * ry;
		}
	}
}
