using Microsoft.Xna.Framework;



namespace Engine.Scene
{
	// Token: 0x020003A2 RID: 930
	public class SFXPostProcess
	{
		// Token: 0x04003475 RID: 13429
		public string processName;

		// Token: 0x04003476 RID: 13430
		public int totalDuration;

		// Token: 0x04003477 RID: 13431
		public int[] dataNameHashes;

		// Token: 0x04003478 RID: 13432
		public SFXPostProcess.DataSet[] dataSets;

		// Token: 0x02000BAD RID: 2989
		public struct DataSet
		{
			// Token: 0x04009583 RID: 38275
			public int duration;

			// Token: 0x04009584 RID: 38276
			public int interpolateMode;

			// Token: 0x04009585 RID: 38277
			public Vector4[] datas;
		}
	}
}
