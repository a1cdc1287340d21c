/*
 * Six action kinds valued 0 to 5 in the order they are declared.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
	public enum BattleActionType
	{
		//two
		SniperTwinsCombo,

		//three
		SniperThreeCombo,
		SniperThreeBomb,

		//four
		SniperFourDance,
		SniperFourDragon,
		SniperFourQuake
	}
}
