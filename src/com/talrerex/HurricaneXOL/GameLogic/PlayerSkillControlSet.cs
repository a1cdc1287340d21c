/*
 * Serializable container that sorts arrays of ComboSet entries into six named skill groups, one
 * SkillGroup field per situation.
 */
using System;

namespace com.talrerex.HurricaneXOL.GameLogic {
	[Serializable]
	public class SkillGroup
	{
		public ComboSet[] comboSet;
	}
	
	[Serializable]
	public class PlayerSkillControlSet
	{
		public SkillGroup skillGroup_UnlockFight;
		public SkillGroup skillGroup_UnlockMove;
		public SkillGroup skillGroup_GetUp;
		public SkillGroup skillGroup_AirGetUp;
		public SkillGroup skillGroup_AirBreak;
		public SkillGroup skillGroup_Revenge;
	}
}
