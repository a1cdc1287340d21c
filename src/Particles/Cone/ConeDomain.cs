using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Cone;
using System.Runtime.CompilerServices;

namespace Particles.Cone
{
	/// <summary>
	/// Sample tube particle domain.
	/// </summary>
	class ConeDomain : IParticleDomain
	{
		public Vector3 Apex;
		public Vector3 Axis;
		public Vector3 RadialU;
		public Vector3 RadialV;
		public float MaxRadius;
		public float MinRadius;
		public float MaxRadiusSquared;
		public float MinRadiusSquared;
		public float RadiusRange;
		public float InverseAxisLengthSquared;
		public bool ConstantRadius;

		/// <summary>
		/// An empty cone, set up later by Initialize.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConeDomain()
		{
		}

		/// <summary>
		/// Specify the apex, the base centre and the radius, then an optional inner radius, delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConeDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid ConeDomain");
			}
			Vector3 apex = Engine.Base.Utility.GetVector3FromString(parts[0]);
			Vector3 baseCentre = Engine.Base.Utility.GetVector3FromString(parts[1]);
			Initialize(ref apex, ref baseCentre, System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture), parts.Length > 3 ? System.Convert.ToSingle(parts[3], System.Globalization.CultureInfo.InvariantCulture) : 0f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize(ref Vector3 point1, ref Vector3 point2, float r0, float r1)
		{
			this.Apex = point1;
			this.Axis = point2 - point1;

			// The radii are ordered so callers may pass them either way round.
			if (r0 < r1)
			{
				this.MaxRadius = r1;
				this.MinRadius = r0;
			}
			else
			{
				this.MaxRadius = r0;
				this.MinRadius = r1;
			}

			this.MaxRadiusSquared = this.MaxRadius * this.MaxRadius;
			this.MinRadiusSquared = this.MinRadius * this.MinRadius;
			this.ConstantRadius = this.MinRadius == this.MaxRadius;
			this.RadiusRange = this.MaxRadius - this.MinRadius;

			// Determine closest axis to base.
			Vector3 a = Axis;
			float magSquared = Vector3.Dot(Axis, Axis);
			// A zero-length axis leaves the inverse at 0 instead of dividing by zero; a is then
			// the zero vector.
			this.InverseAxisLengthSquared = magSquared != 0 ? 1.0f / magSquared : 0;
			a = a * (float)System.Math.Sqrt(this.InverseAxisLengthSquared);
			Vector3 axis0 = Vector3.UnitX;
			// UnitX is swapped for UnitY when nearly parallel to the axis (|cos| > 0.8), so the
			// projection below stays far from zero before normalizing.
			if (System.Math.Abs(Vector3.Dot(axis0, a)) > 0.8f)
			{
				axis0 = Vector3.UnitY;
			}

			// Gram-Schmidt: removing the axis component leaves RadialU perpendicular to the unit
			// axis; the cross product then completes a right-handed frame.
			this.RadialU = axis0 - a * Vector3.Dot(axis0, a);
			this.RadialU.Normalize();
			Vector3.Cross(ref a, ref this.RadialU, out this.RadialV);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			Vector3 toPoint = point - this.Apex;

			// InverseAxisLengthSquared makes t the projection fraction: 0 at Apex, 1 at Apex +
			// Axis.
			float t = Vector3.Dot(this.Axis, toPoint) * this.InverseAxisLengthSquared; 

			// t is the parametric distance along Axis, 0 <= t <= 1
			if (t < 0.0f || t > 1.0f)
			{
				return false;
			}

			// Compute the offset from the closest point on the Axis
			Vector3 pointOnSegment = toPoint - this.Axis * t;

			float distSquared = Vector3.Dot(pointOnSegment, pointOnSegment);

			// The allowed radius grows linearly with t, so at t = 0.5 with MaxRadius 4 the outer
			// limit is 2 and its square is 4.
			return
				distSquared <= t * this.MaxRadius * t * this.MaxRadius &&
				distSquared >= t * this.MinRadius * t * this.MinRadius;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Uniform distribution.
				// Random positions.
				float up = Engine.Base.FastFunctions.Instance.FastRand();
				float theta = Engine.Base.FastFunctions.Instance.FastRand() * MathHelper.TwoPi;
				float radius = this.MinRadius + this.RadiusRange *
					Engine.Base.FastFunctions.Instance.FastRand();
				float rx = radius * Engine.Base.FastFunctions.Instance.FastCos(theta);
				float ry = radius * Engine.Base.FastFunctions.Instance.FastSin(theta);

			// Scaling the radial offset by the height fraction makes the shape narrow to a point
			// at Apex, matching Within.
			rx *= up;
			ry *= up;

			point = this.Apex + this.Axis * up + this.RadialU * rx + this.RadialV * ry;
		}
	}
}
