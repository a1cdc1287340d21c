using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// An AI unit's plan of flow actions; the flow action table all plans read is DB.
    /// </summary>
    public class ActPlan
    {
        public static FlowActionDB DB = new FlowActionDB();

        /// <summary>
        /// Reads chars/ActPlan.xml; an unreadable file leaves an empty table.
        /// </summary>
        public static void LoadFile()
        {
            DB = Common.LoadGeneric<FlowActionDB>(PackingOptions.Gamedata, "chars/ActPlan.xml", "chars/ActPlan.xml") ?? new FlowActionDB();
        }
    }
}
