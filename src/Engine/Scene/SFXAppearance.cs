using Microsoft.Xna.Framework;


using Engine.Base;
using com.talrerex.HurricaneXOL.Rendering;

namespace Engine.Scene
{
	// Token: 0x0200039D RID: 925
	public class SFXAppearance
	{
		// Token: 0x04003443 RID: 13379
		public uint litGroups = BuildInLitGroupUtility.MaskAll;

		// Token: 0x04003444 RID: 13380
		public int creatorID;

		// Token: 0x04003445 RID: 13381
		public string parameter1;

		// Token: 0x04003446 RID: 13382
		public FaceToCameraType faceToCamera;

		// Token: 0x04003447 RID: 13383
		public int animPlayMode;

		// Token: 0x04003448 RID: 13384
		public float speedFactor = 1f;

		// Token: 0x04003449 RID: 13385
		public float animStartTime;

		// Token: 0x0400344A RID: 13386
		public float animEndTime = -1f;

		// Token: 0x0400344B RID: 13387
		public BillboardRenderable.TailTemplateData billboardTailTemplate;

		// Token: 0x0400344C RID: 13388
		public BillboardRenderable.TemplateData billboardTemplate;

		// Token: 0x0400344D RID: 13389
		public BillboardSimpleRenderable.TemplateData billboardSimpleTemplate;

		// Token: 0x0400344E RID: 13390
		public int texAnimStart;

		// Token: 0x0400344F RID: 13391
		public int texAnimFrames;

		// Token: 0x04003450 RID: 13392
		public int texAnimInterval;

		// Token: 0x04003451 RID: 13393
		public int playMode;

		// Token: 0x04003452 RID: 13394
		public bool bindPosToCamera;

		// Token: 0x04003453 RID: 13395
		public int sortLayer;

		// Token: 0x04003454 RID: 13396
		public bool castShadow;

		// Token: 0x04003455 RID: 13397
		public bool canBeUnderWater;

		// Token: 0x04003456 RID: 13398
		public bool reflectable;

		// Token: 0x04003457 RID: 13399
		public Vector4 userInstanceData;

		// Token: 0x04003458 RID: 13400
		public float depthBias;

		// Token: 0x04003459 RID: 13401
		public float slopScaleDepthBias;
	}
}
