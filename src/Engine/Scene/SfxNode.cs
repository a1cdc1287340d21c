using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Base;



namespace Engine.Scene
{
	// Token: 0x0200039F RID: 927
	public class SFXNode
	{
		// Token: 0x04003455 RID: 13397
		public bool active;

		// Token: 0x04003456 RID: 13398
		public int nodeID;

		// Token: 0x04003457 RID: 13399
		public string nodeName;

		// Token: 0x04003458 RID: 13400
		public int firstChild;

		// Token: 0x04003459 RID: 13401
		public int childNum;

		// Token: 0x0400345A RID: 13402
		public int generateStartFrame;

		// Token: 0x0400345B RID: 13403
		public int generateStartDelayFrame;

		// Token: 0x0400345C RID: 13404
		public int generateDuration;

		// Token: 0x0400345D RID: 13405
		public int generateDurationDelay;

		// Token: 0x0400345E RID: 13406
		public int generateLifeMin;

		// Token: 0x0400345F RID: 13407
		public int generateLifeMax;

		// Token: 0x04003460 RID: 13408
		public int generateNum;

		// Token: 0x04003461 RID: 13409
		public int generateNumVar;

		// Token: 0x04003462 RID: 13410
		public int generateInterval;

		// Token: 0x04003463 RID: 13411
		public int generateLimit;

		// Token: 0x04003464 RID: 13412
		public SFXNode.InheritTransform inheritTransform;

		// Token: 0x04003465 RID: 13413
		public bool inheriteTranslationOnly;

		// Token: 0x04003466 RID: 13414
		public ISFXControl[] controllers;

		// Token: 0x04003467 RID: 13415
		public int particleSystemIndex;

		// Token: 0x04003468 RID: 13416
		public int fullscreenEffectIndex;

		// Token: 0x04003469 RID: 13417
		public int lightIndex;

		// Token: 0x0400346A RID: 13418
		public int appearanceIndex;

		// Token: 0x0400346B RID: 13419
		public AABB boundingBox;

		// Token: 0x0400346C RID: 13420
		public int soundIndex;

		// Token: 0x02000BAA RID: 2986
		public enum InheritTransform
		{
			// Token: 0x04009575 RID: 38261
			SRT,
			// Token: 0x04009576 RID: 38262
			None,
			// Token: 0x04009577 RID: 38263
			Translate,
			// Token: 0x04009578 RID: 38264
			Rotate,
			// Token: 0x04009579 RID: 38265
			Scale
		}
	}
}
