using Microsoft.Xna.Framework;



namespace Engine.Scene
{
	// Token: 0x020003A1 RID: 929
	public class SFXLight
	{
		// Token: 0x0400346F RID: 13423
		public int type;

		// Token: 0x04003470 RID: 13424
		public uint litGroups = 4294967295u;

		// Token: 0x04003471 RID: 13425
		public bool litExclude;

		// Token: 0x04003472 RID: 13426
		public string lightTexture;

		// Token: 0x04003473 RID: 13427
		public int totalDuration;

		// Token: 0x04003474 RID: 13428
		public SFXLight.DataSet[] dataSets;

		// Token: 0x02000BAC RID: 2988
		public struct DataSet
		{
			// Token: 0x0400957F RID: 38271
			public int duration;

			// Token: 0x04009580 RID: 38272
			public int interpolateMode;

			// Token: 0x04009581 RID: 38273
			public Vector3 color;

			// Token: 0x04009582 RID: 38274
			public Vector4 range;
		}
	}
}
