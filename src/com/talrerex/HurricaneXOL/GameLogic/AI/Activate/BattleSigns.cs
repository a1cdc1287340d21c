namespace com.talrerex.HurricaneXOL.GameLogic.AI.Activate
{
    /// <summary>
    /// The battle sign table units name their sign from; nothing loads it, so it stays empty.
    /// </summary>
    public static class BattleSigns
    {
        public static BattleSignDB Registry = new BattleSignDB();
    }
}
