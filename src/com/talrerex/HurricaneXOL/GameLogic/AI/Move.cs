using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// An AI unit's movement; the move style table all units read is DB.
    /// </summary>
    public class Move
    {
        /// <summary>
        /// Names of the styles the code asks for.
        /// </summary>
        public static class Style
        {
            public const string strAttackForce = "AttackForce";
        }

        public static MoveDB DB = new MoveDB();

        /// <summary>
        /// Reads chars/MoveData.xml; an unreadable file leaves an empty table.
        /// </summary>
        public static void LoadFile()
        {
            DB = Common.LoadGeneric<MoveDB>(PackingOptions.Gamedata, "chars/MoveData.xml", "chars/MoveData.xml") ?? new MoveDB();
        }
    }
}
