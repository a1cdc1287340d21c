using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;
using App.Sfx.Core;

using Microsoft.Xna.Framework;

namespace App.Sfx.MatrixTransform
{
	/// <summary>
	/// Transforms the position by the full matrix, including its translation, while active.
	/// </summary>
	internal class MatrixTransformControl : SfxControlBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
		{
			int lifetime = base.ComputeLifetime(time, seed);
			if (lifetime > 0)
			{
				position = Vector3.Transform(position, this.transform);
			}
		}

		private Matrix transform;
	}
}
