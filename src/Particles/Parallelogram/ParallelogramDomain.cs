using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Parallelogram;
using System.Runtime.CompilerServices;


namespace Particles.Parallelogram
{
	/// <summary>
	/// Sample parallelogram particle domain.
	/// </summary>
	class ParallelogramDomain : IParticleDomain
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
		/// Specify the origin and two edges "x y z" delimited by commas.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ParallelogramDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 3)
			{
				throw new System.Exception("Invalid ParallelogramDomain");
			}
			Origin = Engine.Base.Utility.GetVector3FromString(parts[0]);
			EdgeU = Engine.Base.Utility.GetVector3FromString(parts[1]);
			EdgeV = Engine.Base.Utility.GetVector3FromString(parts[2]);
		}

		/// <summary>
		/// Parallelogram particle domain cannot be within a certain spherical
		/// region.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			// A flat shape has no volume, so no point is ever inside.
			return false;
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Two independent weights cover the full parallelogram spanned by EdgeU and EdgeV, not
			// just the triangle half.
			point = Origin + EdgeU * Engine.Base.FastFunctions.Instance.FastRand() +
				EdgeV * Engine.Base.FastFunctions.Instance.FastRand();
		}
	}
}
