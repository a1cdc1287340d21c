/*
 * Holds a line and a position; Leave sets both to -1, and IsMember requires both to be
 * non-negative.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
	public struct MarkOfBattleForm
	{
		public int line;

		public int pos;

		public bool wantJoin;

		public void Leave()
		{
			line = -1;
			pos = -1;
			wantJoin = false;
		}

		/// <summary>
		/// A default value has line and pos of 0, so it counts as a member until Leave is called.
		/// </summary>
		public bool IsMember()
		{
			if (line < 0 || pos < 0)
			{
				return false;
			}
			return true;
		}
	}
}
