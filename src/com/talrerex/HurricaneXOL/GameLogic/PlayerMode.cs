/*
 * Five player modes stored as int, 0 to 4.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
	public enum PlayerMode : int
	{
		SinglePlayer,
		MultiPlayer_Local,
		MultiPlayer_SystemLink,
		MultiPlayer_Online,
		VS
	}
}
