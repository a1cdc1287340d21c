using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using com.talrerex.HurricaneXOL.Engine;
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
        /// Reads the save record SaveGameData wrote to the file in place of the one kept; the
        /// achievements are kept in its flags from then on.
        /// </summary>
        public void LoadSaveFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                this.gameSaveData = (GameSaveData)new DataContractSerializer(typeof(GameSaveData)).ReadObject(stream);
            }
            this.achievementTracker = null;
        }

        /// <summary>
        /// Reads the save the game wrote last (MainGame.WriteSaveFile's path: its prefix, then the
        /// save name, which is kept for the next save), where there is one.
        /// </summary>
        private void LoadLastSaveFile()
        {
            string prefix = FeatureSwitches.FeatureFlags.GetString(5872);
            string last = Directory.GetFiles(FileSystem.BaseRoot, prefix + "*").OrderBy(File.GetLastWriteTimeUtc).LastOrDefault();
            if (last != null)
            {
                GameSaveData.CurrentSaveName = Path.GetFileName(last).Substring(prefix.Length);
                this.LoadSaveFile(last);
            }
        }
    }
}
