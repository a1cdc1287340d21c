using System;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Scene
{
	// Token: 0x0200037D RID: 893
	public class SimpleLightmapRepository : ILightmapRepository, IDisposable
	{
		// Token: 0x040033AD RID: 13229
		private ContentManager contentManager = null;

		// Token: 0x040033AE RID: 13230
		private Texture2D[] lightmaps = null;

		// Token: 0x0600219D RID: 8605 RVA: 0x0047824C File Offset: 0x0047664C
		public SimpleLightmapRepository(int lightmapCount, IServiceProvider serviceProvider)
		{
			this.lightmaps = new Texture2D[lightmapCount];
			this.contentManager = new ContentManager(serviceProvider);
		}

		// Token: 0x0600219E RID: 8606 RVA: 0x0047827C File Offset: 0x0047667C
		public void SetTexture(int lightmapID, string path)
		{
			// The content manager loads by asset name, so the file extension is dropped and the
			// folder joined with the bare name.
			this.lightmaps[lightmapID] = this.contentManager.Load<Texture2D>(Path.GetDirectoryName(path) + local.decrypt("游游游游") + Path.GetFileNameWithoutExtension(path));
		}

		// Token: 0x0600219F RID: 8607 RVA: 0x004782C0 File Offset: 0x004766C0
		public Texture2D GetLightmap(int lightmapID)
		{
			// A negative id means no lightmap and gives null; ids at or above the count are not
			// checked here.
			if (lightmapID < 0)
			{
				return null;
			}
			return this.lightmaps[lightmapID];
		}

		// Token: 0x060021A0 RID: 8608 RVA: 0x004782D8 File Offset: 0x004766D8
		public int GetLightmapCount()
		{
			return this.lightmaps.Length;
		}

		// Token: 0x060021A1 RID: 8609 RVA: 0x004782E2 File Offset: 0x004766E2
		public void Dispose()
		{
			// Disposing the content manager also releases the textures it loaded, so textures
			// handed out earlier should not be used after this.
			this.contentManager.Dispose();
		}
	}
}
