using Engine.Base;

namespace Engine.Scene
{
	// Token: 0x02000161 RID: 353
	public class SFXSystemUnique
	{
		// Token: 0x040012E3 RID: 4835
		private SFXNodeUnique[] nodes;

		/// <summary>
		/// Returns the internal array itself, not a copy.
		/// </summary>
		public SFXNodeUnique[] GetNodes()
		{
			return this.nodes;
		}
	}
}
