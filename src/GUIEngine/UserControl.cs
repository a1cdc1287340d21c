using GUIEngine.AnimationControl;
using System.Collections.Generic;
using System.IO;

namespace GUIEngine
{
	// Token: 0x020000F6 RID: 246
	public class UserControl : Page
	{
		// Token: 0x04000E67 RID: 3687
		private Page controlRoot;

		// Token: 0x04000E68 RID: 3688
		private string ucFile;

		// Token: 0x04000E69 RID: 3689
		private List<Page> controlList;

		// Token: 0x04000E6A RID: 3690
		public List<ExposedProperty> PropertyList;

		// Token: 0x170002C9 RID: 713
		// (get) Token: 0x06001358 RID: 4952 RVA: 0x0022C62F File Offset: 0x0022CA2F
		public string UCFile
		{
			// Setting the file clears the exposed properties first, so an empty path leaves the
			// control with no exposed properties and no reload.
			get
			{
				return this.ucFile;
			}
			set
			{
				this.ucFile = value;
				this.PropertyList.Clear();
				if (this.ucFile == "")
				{
					return;
				}
				this.ImportBinary(this.ucFile);
			}
		}

		// Token: 0x170002CA RID: 714
		// (get) Token: 0x06001359 RID: 4953 RVA: 0x0022C662 File Offset: 0x0022CA62
		// (set) Token: 0x0600135A RID: 4954 RVA: 0x0022C66F File Offset: 0x0022CA6F
		public ExposedProperty[] PropertyArray
		{
			get
			{
				return this.PropertyList.ToArray();
			}
			// Each exposed property is pushed back onto its page right after assignment; the loop
			// runs over the current list length, not the incoming array.
			set
			{
				for (int i = 0; i < this.PropertyList.Count; i++)
				{
					this.PropertyList[i] = value[i];
					this.PropertyList[i].SetCurrentPageProperty();
				}
			}
		}

		// Token: 0x170002CB RID: 715
		// (get) Token: 0x0600135B RID: 4955 RVA: 0x0022C6A6 File Offset: 0x0022CAA6
		public List<Page> Controls
		{
			// The list is rebuilt on every read, so callers get the same shared instance refilled
			// in depth-first order.
			get
			{
				this.controlList.Clear();
				if (this.controlRoot != null)
				{
					this.collectControls(this.controlRoot);
				}
				return this.controlList;
			}
		}

		/// <summary>
		/// Depth-first: each child is added before its own descendants.
		/// </summary>
		private void collectControls(Page root)
		{
			for (int i = 0; i < root.ChildCount; i++)
			{
				this.controlList.Add(root.GetChild(i));
				this.collectControls(root.GetChild(i));
			}
		}

		// Token: 0x0600135D RID: 4957 RVA: 0x0022C6DC File Offset: 0x0022CADC
		public UserControl()
		{
			this.ucFile = "";
			this.controlList = new List<Page>();
			// Gives each new control a generated name from a random number below 9999; two
			// controls can still end up with the same name.
			this.Name = string.Format(local.decrypt("游游游游"), Page.r.Next(9999));
			this.PropertyList = new List<ExposedProperty>();
		}

		// Token: 0x0600135E RID: 4958 RVA: 0x0022C730 File Offset: 0x0022CB30
		public void ExportBinary(string path, Page rootPage)
		{
			new FileInfo(path);
			string text = this.ucFile;
			Page page = this.Parent;
			Page parent;
			// Walks up to the topmost page so its animations travel with the exported file.
			for (parent = page; parent.Parent != null; parent = parent.Parent)
			{
			}
			if (parent.Animations != null && parent.Animations.Count != 0)
			{
				rootPage.Animations.AddRange(parent.Animations);
			}
			// The control is detached and its file path blanked while saving, so the saved copy
			// does not point back at a layout file; both are restored afterwards.
			this.SetAsRoot();
			this.ucFile = "";
			rootPage.AddChild(this);
			Page.SaveToFile(path, rootPage);
			this.SetParent(page);
			this.ucFile = text;
		}

		// Token: 0x0600135F RID: 4959 RVA: 0x0022C7CC File Offset: 0x0022CBCC
		public void ImportBinary(string path)
		{
			// The loaded file's first child becomes the layout root, which matches how the export
			// step attaches this control under the saved root page.
			Page page = Page.FromFile(path, true, true);
			this.controlRoot = page.GetChild(0);
			this.exposePropertyTraversal(this.controlRoot);
		}

		// Token: 0x06001360 RID: 4960 RVA: 0x0022C7F8 File Offset: 0x0022CBF8
		private void exposePropertyTraversal(Page root)
		{
			for (int i = 0; i < root.ChildCount; i++)
			{
				ExposedProperty exposedProperty = new ExposedProperty(root.GetChild(i));
				this.PropertyList.Add(exposedProperty);
				this.exposePropertyTraversal(root.GetChild(i));
			}
		}

		// Token: 0x06001361 RID: 4961 RVA: 0x0022C840 File Offset: 0x0022CC40
		public override void Save(BinaryWriter writer)
		{
			// The leading type tag is written before the base data; the load side does not read it
			// here, so it is expected to be consumed by the caller that picks the type.
			writer.Write(11);
			base.Save(writer);
			writer.Write(this.UCFile);
			for (int i = 0; i < this.PropertyList.Count; i++)
			{
				this.PropertyList[i].Save(writer);
			}
		}

		// Token: 0x06001362 RID: 4962 RVA: 0x0022C88E File Offset: 0x0022CC8E
		protected override void Load(BinaryReader reader, int version)
		{
			base.Load(reader, version);
			// Assigning the file rebuilds the property list from the layout, so the saved property
			// records are read back in that same traversal order and count.
			this.UCFile = reader.ReadString();
			for (int i = 0; i < this.PropertyList.Count; i++)
			{
				this.PropertyList[i].Load(reader);
			}
		}

		// Token: 0x06001363 RID: 4963 RVA: 0x0022C8C0 File Offset: 0x0022CCC0
		public override void CopyProperties(Page page)
		{
			this.SetParent(page.Parent);
			base.CopyProperties(page);
		}

		// Token: 0x06001364 RID: 4964 RVA: 0x0022C8D5 File Offset: 0x0022CCD5
		public override void Draw(Display display, float deltaTime)
		{
			if (!this.Visible)
			{
				return;
			}
			display.DrawRectange(this.Color, this.Region, (this.Color.A >= byte.MaxValue) ? Display.BlendMode.None : Display.BlendMode.Translucent, null);
			// The layout root takes this control's properties and region each frame, so its
			// content follows any move or resize.
			if (this.controlRoot != null && this.controlRoot.ChildCount != 0)
			{
				(this.controlRoot as UserControl).CopyProperties(this);
				this.controlRoot.LocalRegion = this.LocalRegion;
				this.controlRoot.Draw(display, deltaTime);
			}
			base.Draw(display, deltaTime);
		}

		// Token: 0x06001365 RID: 4965 RVA: 0x0022C910 File Offset: 0x0022CD10
		public Page FindControlChild(string name, bool recursive)
		{
			Page page;
			if (this.controlRoot == null || this.controlRoot.ChildCount == 0)
			{
				return null;
			}
			// Only direct children of the layout root are matched by name; the recursive search
			// goes through each child's own descendants.
			for (int i = 0; i < this.controlRoot.ChildCount; i++)
			{
				if (name == this.controlRoot.GetChild(i).Name)
				{
					page = this.controlRoot.GetChild(i);
					if (page != null)
					{
						return page;
					}
				}
				if (recursive)
				{
					Page page2 = this.controlRoot.GetChild(i).FindChild(name, true);
					if (page2 != null)
					{
						return page2;
					}
				}
			}
			return null;
		}

		// Token: 0x06001366 RID: 4966 RVA: 0x0022C9A4 File Offset: 0x0022CDA4
		public void FindControlChildren(List<Page> list, string name, bool recursive)
		{
			if (this.controlRoot == null || this.controlRoot.ChildCount == 0)
			{
				return;
			}
			for (int i = 0; i < this.controlRoot.ChildCount; i++)
			{
				if (this.controlRoot.GetChild(i).Name == name)
				{
					list.Add(this.controlRoot.GetChild(i));
				}
				if (recursive)
				{
					this.controlRoot.GetChild(i).FindChildren(list, name, true);
				}
			}
		}
	}
}
