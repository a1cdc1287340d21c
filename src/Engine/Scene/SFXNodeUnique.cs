using Engine.Base;

namespace Engine.Scene
{
	// Token: 0x02000163 RID: 355
	public class SFXNodeUnique
	{
		// Token: 0x040012E6 RID: 4838
		public bool active;

		// Token: 0x040012E7 RID: 4839
		public int generateStartFrame;

		// Token: 0x040012E8 RID: 4840
		public int generateEndFrame;

		// Token: 0x040012E9 RID: 4841
		public int generateNum;
	}
}
