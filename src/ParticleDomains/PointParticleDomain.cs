using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;


namespace ParticleDomains
{
	// Token: 0x02000379 RID: 889
	internal class PointParticleDomain : IParticleDomain
	{
		// Token: 0x0400339E RID: 13214
		public Vector3 position;

		// Token: 0x06002191 RID: 8593 RVA: 0x0047736C File Offset: 0x0047576C
		public PointParticleDomain(string s)
		{
			this.position = Utility.GetVector3FromString(s);
		}

		// Token: 0x06002192 RID: 8594 RVA: 0x0000A908 File Offset: 0x00008D08
		public bool Within(ref Vector3 vector)
		{
			// A point has no volume, so this domain never reports a position as inside it.
			return false;
		}

		// Token: 0x06002193 RID: 8595 RVA: 0x0000A8F1 File Offset: 0x00008CF1
		public void Generate(out Vector3 v)
		{
			// Every generated position is the same fixed point read from the string at
			// construction.
			v = this.position;
		}
	}
}
