/*
 * Serializable description of one button requirement: the button, press count and limit, charge,
 * hold and press timings, and a required direct state.
 */
using System;

namespace com.talrerex.HurricaneXOL.GameLogic {
	[Serializable]
	public class Input
	{
		public ControlDB.Button button;
		public int pressCount;
		public int pressLimit;
		public int chargeTime;
		public int holdingTime;
		public int pressTime;
		public ControlDB.RequireButtonState requireDirectState;
		
		public Input ()
		{
			// Defaults are button X, no required direct state, and every count and timing zero.
			button = ControlDB.Button.X;
			pressCount = 0;
			pressLimit = 0;
			chargeTime = 0;
			holdingTime = 0;
			pressTime = 0;
			requireDirectState = ControlDB.RequireButtonState.None;
		}
	}
}
