using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Triangle;
using System.Runtime.CompilerServices;


namespace Particles.Triangle
{
	/// <summary>
	/// Sample triangle particle domain.
	/// </summary>
	class TriangleDomain : IParticleDomain
	{
		public Vector3 Origin;
		public Vector3 EdgeU;
		public Vector3 EdgeV;
		public Vector3 ExtraVectorA;
		public Vector3 ExtraVectorB;
		public Vector3 ExtraVectorC;
		public float ExtraScalarA;
		public float ExtraScalarB;
		public float ExtraScalarC;

		/// <summary>
		/// Specify three corners "x y z" delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TriangleDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid TriangleDomain");
			}
			Origin = Engine.Base.Utility.GetVector3FromString(parts[0]);
			EdgeU = Engine.Base.Utility.GetVector3FromString(parts[1]) - Origin;
			EdgeV = Engine.Base.Utility.GetVector3FromString(parts[2]) - Origin;
		}

		/// <summary>
		/// Triangle particle domain cannot be within a certain spherical
		/// region.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			// A triangle has no volume, so containment is always false.
			return false;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			float w0 = Engine.Base.FastFunctions.Instance.FastRand();
			float w1 = Engine.Base.FastFunctions.Instance.FastRand();

			// A pair with w0 + w1 >= 1 lands in the far half of the parallelogram; mirroring both
			// weights folds it back into the triangle, so no sample is thrown away. For w0 = 0.7,
			// w1 = 0.6 the weights become 0.3 and 0.4.
			if (w0 + w1 < 1)
			{
				point = Origin + EdgeU * w0 + EdgeV * w1;
			}
			else
			{
				point = Origin + EdgeU * (1 - w0) + EdgeV * (1 - w1);
			}
		}
	}
}
