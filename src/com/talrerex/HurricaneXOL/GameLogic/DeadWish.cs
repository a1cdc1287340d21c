/*
 * Four values: None at 0, then LaunchSon, ReleaseSon and ChangeToSon.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
	public enum DeadWish
	{
		None,
		LaunchSon,
		ReleaseSon,
		ChangeToSon
	}
}
