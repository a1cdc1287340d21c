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
        private GameSaveData gameSaveData = new GameSaveData();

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

        /// <summary>
        /// Reads the save record SaveGameData wrote to the file, where there is one, in place of
        /// the one kept; the achievements are kept in its flags from then on.
        /// </summary>
        public void LoadSaveFile(string path)
        {
            if (File.Exists(path))
            {
                using (Stream stream = File.OpenRead(path))
                {
                    this.gameSaveData = (GameSaveData)new DataContractSerializer(typeof(GameSaveData)).ReadObject(stream);
                }
                this.achievementTracker = null;
            }
        }
    }
}
