using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Cylinder;
using System;
using System.Runtime.CompilerServices;


namespace Particles.Cylinder
{
	/// <summary>
	/// Sample tablet particle domain.
	/// </summary>
	class CylinderDomain : IParticleDomain
	{
		public Vector3 Start;
		public Vector3 Axis;
		public Vector3 RadialU;
		public Vector3 RadialV;
		public float ExtraScalarA;
		public float MinRadius;
		public float MinRadiusSquared;
		public float MaxRadiusSquared;
		public float RadiusRange;
		public float InverseAxisLength;
		public bool ConstantRadius;

		/// <summary>
		/// Specify the two end centres and the radius, then an optional inner radius, delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CylinderDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid CylinderDomain");
			}
			// The cone sets up the same axis, radial frame and radii.
			Vector3 start = Engine.Base.Utility.GetVector3FromString(parts[0]);
			Vector3 end = Engine.Base.Utility.GetVector3FromString(parts[1]);
			Particles.Cone.ConeDomain frame = new Particles.Cone.ConeDomain();
			frame.Initialize(ref start, ref end, System.Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture), parts.Length > 3 ? System.Convert.ToSingle(parts[3], System.Globalization.CultureInfo.InvariantCulture) : 0f);
			Start = frame.Apex;
			Axis = frame.Axis;
			RadialU = frame.RadialU;
			RadialV = frame.RadialV;
			MinRadius = frame.MinRadius;
			MinRadiusSquared = frame.MinRadiusSquared;
			MaxRadiusSquared = frame.MaxRadiusSquared;
			RadiusRange = frame.RadiusRange;
			InverseAxisLength = frame.InverseAxisLengthSquared;
			ConstantRadius = frame.ConstantRadius;
		}

		/// <summary>
		/// Returns true if the point lies between the inner and outer radius
		/// along the axis.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			Vector3 toPoint = point - Start;

			// Scaling by InverseAxisLength gives a 0..1 parameter only if it holds one over the
			// squared axis length. With 1/|Axis| instead, t would span 0..|Axis|.
			float t = Vector3.Dot(Axis, toPoint) * InverseAxisLength;

			// t is the parametric distance along Axis, 0 <= t <= 1
			if (t < 0 || t > 1)
			{
				return false;
			}

			// Compute the offset from the closest point on the Axis
			Vector3 pointOnSegment = toPoint - Axis * t;

			float distSquared = Vector3.Dot(pointOnSegment, pointOnSegment);

			// Inner and outer radius checks are both inclusive; a zero MinRadiusSquared makes the
			// cylinder solid.
			return distSquared <= MaxRadiusSquared && distSquared >= MinRadiusSquared;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Random positions.
			float up = Engine.Base.FastFunctions.Instance.FastRand();
			float theta = Engine.Base.FastFunctions.Instance.FastRand() * MathHelper.TwoPi;
			// Radius is uniform between MinRadius and MinRadius + RadiusRange, so samples cluster
			// toward the inner radius in area terms.
			float radius = MinRadius + RadiusRange * Engine.Base.FastFunctions.Instance.FastRand();
			float rx = radius * Engine.Base.FastFunctions.Instance.FastCos(theta);
			float ry = radius * Engine.Base.FastFunctions.Instance.FastSin(theta);

			// RadialU and RadialV must be unit and perpendicular to Axis for rx and ry to be true
			// radial distances.
			point = Start + Axis * up + RadialU * rx + RadialV * ry;
		}
	}
}
