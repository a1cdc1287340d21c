namespace Engine.Scene
{
	// Token: 0x02000160 RID: 352
	public class SFXSystem
	{
		// Token: 0x04001253 RID: 4691
		private SFXNode[] nodes;

		// Token: 0x04001254 RID: 4692
		private SFXPostProcess[] postProcesses;

		// Token: 0x04001255 RID: 4693
		private SFXParticleSystem[] particleSystems;

		// Token: 0x04001256 RID: 4694
		private SFXSound[] sounds;

		// Token: 0x04001257 RID: 4695
		private SFXAppearance[] appearances;

		// Token: 0x04001258 RID: 4696
		private SFXLight[] lights;

		// Token: 0x04001259 RID: 4697
		private SFXData[] datas;

		// Token: 0x0400125A RID: 4698
		private float fps;

		// Token: 0x0400125B RID: 4699
		private string name;

		// Token: 0x0400125C RID: 4700
		private string defaultState;

		// Token: 0x0400125D RID: 4701
		private float performanceTestTime;

		// Token: 0x06001482 RID: 5250 RVA: 0x0034C4D4 File Offset: 0x0034A8D4
		public SFXSystemInstance CreateInstance(ResourceManager resMgr)
		{
			// Each instance gets its own per-instance node state while sharing this system's
			// read-only data.
			SFXSystemUnique sfxsystemUnique = new SFXSystemUnique(this.nodes);
			SFXSystemInstance sfxsystemInstance = new SFXSystemInstance(this, sfxsystemUnique, resMgr, this.name);
			sfxsystemInstance.FPS = this.fps;
			sfxsystemInstance.PerformanceTimeTest = this.performanceTestTime;
			// Every data entry is registered with its default value, so a new instance starts from
			// the defaults.
			for (int i = 0; i < this.datas.Length; i++)
			{
				sfxsystemInstance.DataTable.RegisterData(this.datas[i].dataID, ref this.datas[i].defaultValue);
			}
			return sfxsystemInstance;
		}

		// Token: 0x06001483 RID: 5251 RVA: 0x0034C53C File Offset: 0x0034A93C
		public SFXSystem(SFXNode[] nodes, SFXPostProcess[] pps, SFXParticleSystem[] pss, SFXAppearance[] apps, SFXLight[] lights, SFXSound[] sounds, SFXData[] datas, float fps, string name, float performanceTestTime)
		{
			// The 25 is overwritten two lines below by the constructor argument.
			this.fps = 25f;
			this.nodes = nodes;
			this.postProcesses = pps;
			this.particleSystems = pss;
			this.sounds = sounds;
			this.lights = lights;
			this.datas = datas;
			this.appearances = apps;
			this.fps = fps;
			this.name = name;
			this.performanceTestTime = performanceTestTime;
		}

		// Token: 0x06001484 RID: 5252 RVA: 0x0002CE6F File Offset: 0x0002B26F
		public SFXNode[] GetNodes()
		{
			return this.nodes;
		}

		// Token: 0x06001485 RID: 5253 RVA: 0x0002CE77 File Offset: 0x0002B277
		public SFXPostProcess[] GetPostProcesses()
		{
			return this.postProcesses;
		}

		// Token: 0x06001486 RID: 5254 RVA: 0x0002CE7F File Offset: 0x0002B27F
		public SFXParticleSystem[] GetParticleSystems()
		{
			return this.particleSystems;
		}

		// Token: 0x06001487 RID: 5255 RVA: 0x0002CE87 File Offset: 0x0002B287
		public SFXAppearance[] GetAppearances()
		{
			return this.appearances;
		}

		// Token: 0x06001488 RID: 5256 RVA: 0x0002CE8F File Offset: 0x0002B28F
		public SFXLight[] GetLights()
		{
			return this.lights;
		}

		// Token: 0x06001489 RID: 5257 RVA: 0x0002CE97 File Offset: 0x0002B297
		public SFXSound[] GetSounds()
		{
			return this.sounds;
		}

		// Token: 0x0600148A RID: 5258 RVA: 0x0002CE9F File Offset: 0x0002B29F
		public SFXData[] GetDatas()
		{
			return this.datas;
		}

		// Token: 0x0600148B RID: 5259 RVA: 0x0034C5F4 File Offset: 0x0034A9F4
		public int GetDataHandleByID(int dataID)
		{
			// Linear search by id; -1 means no data table or no matching entry. With three entries
			// and a match on the second, the handle is 1.
			if (this.datas == null)
			{
				return -1;
			}
			for (int i = 0; i < this.datas.Length; i++)
			{
				if (this.datas[i].dataID == dataID)
				{
					return i;
				}
			}
			return -1;
		}

		// Token: 0x17000300 RID: 768
		// (get) Token: 0x0600148C RID: 5260 RVA: 0x0002CEA7 File Offset: 0x0002B2A7
		// (set) Token: 0x0600148D RID: 5261 RVA: 0x0002CEAF File Offset: 0x0002B2AF
		public string DefaultState
		{
			get
			{
				return this.defaultState;
			}
			set
			{
				this.defaultState = value;
			}
		}
	}
}
