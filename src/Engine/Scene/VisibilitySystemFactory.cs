using System.Collections.Generic;

namespace Engine.Scene
{
	// Token: 0x020003A3 RID: 931
	public class VisibilitySystemFactory
	{
		private bool simplifyLighting;

		private static VisibilitySystemFactory instance;

		private Dictionary<string, IVisibilitySystemCreator> creators;

		// Token: 0x1700059C RID: 1436
		// (get) Token: 0x06002228 RID: 8744 RVA: 0x0002537E File Offset: 0x0002377E
		public static VisibilitySystemFactory Instance
		{
			get
			{
				// Built once by the static constructor, so every caller shares the same registry.
				return VisibilitySystemFactory.instance;
			}
		}

		// Token: 0x1700059D RID: 1437
		// (get) Token: 0x06002229 RID: 8745 RVA: 0x00253385 File Offset: 0x00251785
		// (set) Token: 0x0600222A RID: 8746 RVA: 0x0025338D File Offset: 0x0025178D
		public bool SimplifyLighting
		{
			get
			{
				return this.simplifyLighting;
			}
			set
			{
				this.simplifyLighting = value;
			}
		}

		// Token: 0x0600222B RID: 8747 RVA: 0x00253396 File Offset: 0x00251796
		public void RegisterCreator(string visibilitySystemName, IVisibilitySystemCreator creator)
		{
			// Dictionary add: registering the same name twice throws.
			this.creators.Add(visibilitySystemName, creator);
		}

		// Token: 0x0600222C RID: 8748 RVA: 0x002533A8 File Offset: 0x002517A8
		public IVisibilitySystemCreator GetCreatorByName(string visiblitySystemName)
		{
			// Unknown names give null rather than throwing, so callers must check the result.
			if (this.creators.ContainsKey(visiblitySystemName))
			{
				return this.creators[visiblitySystemName];
			}
			return null;
		}

		// Token: 0x0600222D RID: 8749 RVA: 0x004BBAD0 File Offset: 0x004B9ED0
		private VisibilitySystemFactory()
		{
			this.creators = new Dictionary<string, IVisibilitySystemCreator>();
			// One creator is registered at construction, so the factory is never empty.
			this.RegisterCreator(local.decrypt("游游游游"), SimpleVisibilitySystemCreator.Instance);
		}

		// Token: 0x0600222E RID: 8750 RVA: 0x004BBAFC File Offset: 0x004B9EFC
		static VisibilitySystemFactory()
		{
			VisibilitySystemFactory.instance = new VisibilitySystemFactory();
		}
	}
}
