/*
 * Plain value struct for one step: the unit type needed, line and continue-step IDs, phase, skill,
 * target position and two long times.
 */
using System;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.GameLogic
{
	public struct BattleActionStep
	{
		public UnitDB.Type needType;
		public bool	slowerGear;
		public int	lineID;
		public int	continueStepID;
		public bool updateAim;

		public ProjectPhase phase;
		public Skill performSkill;
		public Vector3 toPos;
		public long reachInTime;
		public long startTime;
	};
}
