using Engine.Scene;
using Microsoft.Xna.Framework;
using Particles.Box;
using System.Runtime.CompilerServices;


namespace Particles.Box
{
	/// <summary>
	/// Sample parallelpiped particle domain.
	/// </summary>
	class BoxDomain : IParticleDomain
	{
		public Vector3 Min;
		public Vector3 Max;
		public Vector3 Size;

		/// <summary>
		/// Specify two opposite corners "x y z" delimited by a comma.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoxDomain(string values)
		{
			string[] parts;
			if (!Engine.Base.Utility.SplitStringGroup(values, out parts) || parts.Length < 2)
			{
				throw new System.Exception("Invalid BoxDomain");
			}
			Vector3 cornerA = Engine.Base.Utility.GetVector3FromString(parts[0]);
			Vector3 cornerB = Engine.Base.Utility.GetVector3FromString(parts[1]);
			Min = Vector3.Min(cornerA, cornerB);
			Max = Vector3.Max(cornerA, cornerB);
			Size = Max - Min;
		}

		/// <summary>
		/// Parallelpiped particle domain.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public bool Within(ref Vector3 point)
		{
			// The negated comparisons make faces inclusive. A NaN coordinate fails every
			// comparison, so it passes this test.
			return !(point.X < Min.X) &&
				!(point.X > Max.X) &&
				!(point.Y < Min.Y) &&
				!(point.Y > Max.Y) &&
				!(point.Z < Min.Z) &&
				!(point.Z > Max.Z);
		}

		/// <summary>
		/// Returns a particle position that has already been transformed by
		/// the owning particle emitter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public void Generate(out Vector3 point)
		{
			// Size is expected to equal Max - Min so that samples fall inside the box bounds
			// tested by Within.
			point = Min + new Vector3(
				Size.X * Engine.Base.FastFunctions.Instance.FastRand(),
				Size.Y * Engine.Base.FastFunctions.Instance.FastRand(),
				Size.Z * Engine.Base.FastFunctions.Instance.FastRand());
		}
	}
}
