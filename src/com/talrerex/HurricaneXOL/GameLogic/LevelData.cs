using System;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// A level file: the stage with its bounds, the spawn set, where the players start, how the
    /// level is scored, and the cameras, pages and effects it loads.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public StageData stage = new StageData();
        public SpawnSet spawnSet = new SpawnSet();
        public SpawnTask.StartPoint[] playerStarts = new SpawnTask.StartPoint[0];
        public GameSaveData.ScoreSetting scoreSetting = new GameSaveData.ScoreSetting();
        public bool useYongLoh;
        public string[] cameras = new string[0];
        public string[] pages = new string[0];
        public string[] effects = new string[0];
    }
}
