using Microsoft.Xna.Framework;
using System.IO;

namespace GUIEngine
{
	// Token: 0x02000157 RID: 343
	public class ExposedProperty
	{
		// Token: 0x04001243 RID: 4675
		private Page targetPage;

		// Token: 0x04001244 RID: 4676
		private string name;

		// Token: 0x04001245 RID: 4677
		private string text;

		// Token: 0x04001246 RID: 4678
		private int value;

		// Token: 0x04001247 RID: 4679
		private string textureFile;

		// Token: 0x04001248 RID: 4680
		private Rectangle srcRegion;

		// Token: 0x170002FA RID: 762
		// (get) Token: 0x0600146F RID: 5231 RVA: 0x0002CC90 File Offset: 0x0002B090
		// (set) Token: 0x06001470 RID: 5232 RVA: 0x0002CC98 File Offset: 0x0002B098
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		// Token: 0x170002FB RID: 763
		// (get) Token: 0x06001471 RID: 5233 RVA: 0x0002CCA1 File Offset: 0x0002B0A1
		// (set) Token: 0x06001472 RID: 5234 RVA: 0x0002CCA9 File Offset: 0x0002B0A9
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		// Token: 0x170002FC RID: 764
		// (get) Token: 0x06001473 RID: 5235 RVA: 0x0002CCB2 File Offset: 0x0002B0B2
		// (set) Token: 0x06001474 RID: 5236 RVA: 0x0002CCBA File Offset: 0x0002B0BA
		public int Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		// Token: 0x170002FD RID: 765
		// (get) Token: 0x06001475 RID: 5235 RVA: 0x0002CCC3 File Offset: 0x0002B0C3
		// (set) Token: 0x06001476 RID: 5236 RVA: 0x0002CCCB File Offset: 0x0002B0CB
		public string TextureFile
		{
			get
			{
				return this.textureFile;
			}
			set
			{
				this.textureFile = value;
			}
		}

		// Token: 0x170002FE RID: 766
		// (get) Token: 0x06001477 RID: 5239 RVA: 0x0002CCD4 File Offset: 0x0002B0D4
		// (set) Token: 0x06001478 RID: 5240 RVA: 0x0002CCDC File Offset: 0x0002B0DC
		public Rectangle SrcRegion
		{
			get
			{
				return this.srcRegion;
			}
			set
			{
				this.srcRegion = value;
			}
		}

		// Token: 0x06001479 RID: 5241 RVA: 0x0002CCE8 File Offset: 0x0002B0E8
		public void Save(BinaryWriter writer)
		{
			// Field order here must match the read order in the load method.
			writer.Write(this.Name);
			writer.Write(this.Text);
			writer.Write(this.Value);
			writer.Write(this.TextureFile);
			writer.Write(this.SrcRegion.X);
			writer.Write(this.SrcRegion.Y);
			writer.Write(this.SrcRegion.Width);
			writer.Write(this.SrcRegion.Height);
		}

		// Token: 0x0600147A RID: 5242 RVA: 0x0002CD68 File Offset: 0x0002B168
		public void Load(BinaryReader reader)
		{
			this.Name = reader.ReadString();
			this.Text = reader.ReadString();
			this.Value = reader.ReadInt32();
			this.TextureFile = reader.ReadString();
			this.SrcRegion = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
			// Loaded values are applied to the target page at once, so this requires a page to
			// have been given through the page constructor.
			this.SetCurrentPageProperty();
		}

		// Token: 0x0600147B RID: 5243 RVA: 0x0002CDD2 File Offset: 0x0002B1D2
		public ExposedProperty(Page page)
		{
			this.resetvalue();
			this.targetPage = page;
			this.Name = page.Name;
			this.SetPageProperty(page);
		}

		// Token: 0x0600147C RID: 5244 RVA: 0x0002CDFE File Offset: 0x0002B1FE
		public ExposedProperty()
		{
			// A property built this way has no target page until one is set elsewhere.
			this.resetvalue();
		}

		// Token: 0x0600147D RID: 5245 RVA: 0x0034C23C File Offset: 0x0034A63C
		private void resetvalue()
		{
			this.Name = "";
			this.Text = "";
			this.Value = 0;
			this.TextureFile = "";
			this.SrcRegion = new Rectangle(0, 0, 0, 0);
		}

		// Token: 0x0600147E RID: 5246 RVA: 0x0034C290 File Offset: 0x0034A690
		private void SetPageProperty(Page page)
		{
			this.Name = page.Name;
			// The checks are not exclusive: a page matching several types takes the value from the
			// last matching check.
			if (page is Label)
			{
				this.Text = (page as Label).Text;
			}
			if (page is SkinnedLabel)
			{
				this.Text = (page as SkinnedLabel).Text;
			}
			if (page is IntLabel)
			{
				this.Value = (page as IntLabel).Value;
			}
			if (page is SkinnedIntLabel)
			{
				this.Value = (page as SkinnedIntLabel).Value;
			}
			if (page is StaticImage)
			{
				this.TextureFile = (page as StaticImage).File;
			}
			if (page is AdvancedImage)
			{
				this.TextureFile = (page as AdvancedImage).File;
				this.SrcRegion = (page as AdvancedImage).SrcRegion;
			}
			if (page is SkinnedImage)
			{
				this.TextureFile = (page as SkinnedImage).File;
				this.SrcRegion = (page as SkinnedImage).SrcRegion;
			}
		}

		// Token: 0x0600147F RID: 5247 RVA: 0x0034C3B8 File Offset: 0x0034A7B8
		public void SetCurrentPageProperty()
		{
			// Mirrors the read in the other direction; the name is always written back, even for
			// pages with no other exposed field.
			this.targetPage.Name = this.Name;
			if (this.targetPage is Label)
			{
				(this.targetPage as Label).Text = this.Text;
			}
			if (this.targetPage is SkinnedLabel)
			{
				(this.targetPage as SkinnedLabel).Text = this.Text;
			}
			if (this.targetPage is IntLabel)
			{
				(this.targetPage as IntLabel).Value = this.Value;
			}
			if (this.targetPage is SkinnedIntLabel)
			{
				(this.targetPage as SkinnedIntLabel).Value = this.Value;
			}
			if (this.targetPage is StaticImage)
			{
				(this.targetPage as StaticImage).File = this.TextureFile;
			}
			if (this.targetPage is AdvancedImage)
			{
				(this.targetPage as AdvancedImage).File = this.TextureFile;
				(this.targetPage as AdvancedImage).SrcRegion = this.SrcRegion;
			}
			if (this.targetPage is SkinnedImage)
			{
				(this.targetPage as SkinnedImage).File = this.TextureFile;
				(this.targetPage as AdvancedImage).SrcRegion = this.SrcRegion;
			}
		}
	}
}
