namespace Engine.Scene
{
	// Token: 0x020003A4 RID: 932
	public class SFXSound
	{
		// Token: 0x0400347D RID: 13437
		public string bankName;

		// Token: 0x0400347E RID: 13438
		public string cue;

		// Token: 0x0400347F RID: 13439
		public float volume = 1f;
	}
}
