using Engine.Base;

namespace Engine.Scene
{
	// Token: 0x02000161 RID: 353
	public class SFXSystemUnique
	{
		// Token: 0x040012E3 RID: 4835
		private SFXNodeUnique[] nodes;

		/// <summary>
		/// One per-instance copy of each node's activity and generation window.
		/// </summary>
		public SFXSystemUnique(SFXNode[] nodes)
		{
			this.nodes = new SFXNodeUnique[nodes.Length];
			for (int i = 0; i < nodes.Length; i++)
			{
				this.nodes[i] = new SFXNodeUnique();
				this.nodes[i].active = nodes[i].active;
				this.nodes[i].generateStartFrame = nodes[i].generateStartFrame;
				this.nodes[i].generateEndFrame = nodes[i].generateStartFrame + nodes[i].generateDuration;
				this.nodes[i].generateNum = nodes[i].generateNum;
			}
		}

		/// <summary>
		/// Returns the internal array itself, not a copy.
		/// </summary>
		public SFXNodeUnique[] GetNodes()
		{
			return this.nodes;
		}
	}
}
