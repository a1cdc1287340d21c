namespace Engine.Scene
{
	// Token: 0x020003A0 RID: 928
	public class SFXParticleSystem
	{
		// Token: 0x0400346D RID: 13421
		public ParticleSystemDesc desc;

		// Token: 0x0400346E RID: 13422
		public bool bParticleSystemSimple;

		// Token: 0x0400346F RID: 13423
		public bool local;

		// Token: 0x04003470 RID: 13424
		public bool orientToVelocity;

		// Token: 0x04003471 RID: 13425
		public ParticleStretch stretch;

		// Token: 0x04003472 RID: 13426
		public int sortLayer;

		// Token: 0x04003473 RID: 13427
		public bool reflectable;

		// Token: 0x04003474 RID: 13428
		public bool canBeUnderWater;

		// Token: 0x04003475 RID: 13429
		public bool bindPosToCamera;
	}
}
