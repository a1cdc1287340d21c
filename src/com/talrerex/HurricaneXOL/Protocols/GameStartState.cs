/*
 * Lists the ways a game session can begin; Continue has value zero.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
	public enum GameStartState
	{
		Continue, Restart, Normal, NewGame, Credits
	}
}
