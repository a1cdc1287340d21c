namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// Game-wide settings: where the pose table is read from. The server copy, when present, is
    /// the one being edited and wins over the shipped one.
    /// </summary>
    public class GlobalVariables
    {
        public static readonly GlobalVariables Instance = new GlobalVariables();

        public string UnitActServerPath = "";
        public string UnitActPath = "chars/PoseTable.xml";
    }
}
