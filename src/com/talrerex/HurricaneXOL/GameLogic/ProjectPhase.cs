/*
 * Two phases: Ready at 0 and Action at 1.
 */
using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
	public enum ProjectPhase
	{
		Ready,
		Action
	}
}
