/*
 * Describes a spherical Gaussian cloud around Mean. Generate offsets each coordinate independently
 * with NRandf scaled by StandardDeviation. Within is probabilistic: it accepts a point with a
 * chance that falls off with squared distance from Mean, so repeated calls on the same point can
 * disagree.
 */
using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Gaussian;
using System;
using System.Runtime.CompilerServices;

namespace Particles.Gaussian
{
	/// <summary>
	/// Sample spherical gaussian particle domain.
	/// </summary>
	class GaussianDomain : IParticleDomain
	{
		public Vector3 Mean;
		public float StandardDeviation;
		public float Sharpness;
		public float Peak;

		/// <summary>
		/// Specify the mean "x y z" and the standard deviation delimited by a comma.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GaussianDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 2)
			{
				throw new System.Exception("Invalid GaussianDomain");
			}
			Mean = Engine.Base.Utility.GetVector3FromString(parts[0]);
			StandardDeviation = System.Convert.ToSingle(parts[1], System.Globalization.CultureInfo.InvariantCulture);
			// Sharpness holds -1/(2σ²). With σ = 2 it is -0.125, so a point at distance 2 gets
			// exp(-0.5), about 0.61.
			Sharpness = -1f / (2f * StandardDeviation * StandardDeviation);
			Peak = 1f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			Vector3 pointToCenter = Vector3.Subtract(point, Mean);
			float p = (float)Math.Exp(Vector3.Dot(pointToCenter, pointToCenter) * Sharpness) * Peak;
			// The random draw turns the density p into a yes or no; points near Mean pass most
			// often.
			return Engine.Base.FastFunctions.Instance.FastRand() < p;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			point.X = Mean.X + Engine.Base.FastFunctions.Instance.NRandf(StandardDeviation);
			point.Y = Mean.Y + Engine.Base.FastFunctions.Instance.NRandf(StandardDeviation);
			point.Z = Mean.Z + Engine.Base.FastFunctions.Instance.NRandf(StandardDeviation);
		}
	}
}
