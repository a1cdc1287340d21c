using System.IO;
using System.Runtime.Serialization;
using com.talrerex.HurricaneXOL.Protocols;

namespace AppHost
{
    /// <summary>
    /// The save record the game keeps and writes.
    /// </summary>
    public partial class GameContext
    {
        private readonly GameSaveData gameSaveData = new GameSaveData();

        public GameSaveData GameSaveData
        {
            get { return this.gameSaveData; }
        }

        /// <summary>
        /// Writes the save record as XML (DataContractSerializer, which keeps its dictionary).
        /// </summary>
        public void SaveGameData(Stream stream)
        {
            new DataContractSerializer(typeof(GameSaveData)).WriteObject(stream, this.gameSaveData);
        }
    }
}
