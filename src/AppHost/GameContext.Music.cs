using Audio;
using com.talrerex.HurricaneXOL.Protocols;
using Microsoft.Xna.Framework.Audio;

namespace AppHost
{
    /// <summary>
    /// Music and volumes: the XACT audio engine (its settings file, Content/Audio.xgs) and the
    /// music played through it, both stepped once a frame.
    /// </summary>
    public partial class GameContext
    {
        public const string AudioSettingsFile = "Audio.xgs";

        private readonly MusicManager music = new MusicManager();
        private AudioEngine audioEngine;

        internal MusicManager Music
        {
            get { return this.music; }
        }

        /// <summary>
        /// Loads the audio settings (the XACT engine) and readies the music, and reads the save
        /// the game wrote last.
        /// </summary>
        public void LoadSettings()
        {
            this.audioEngine = new AudioEngine(GlobalSettings.BasePath + AudioSettingsFile);
            this.music.Initialize(this.audioEngine);
            this.LoadLastSaveFile();
        }

        /// <summary>
        /// Steps the audio engine and the music's fades.
        /// </summary>
        public void UpdateAudio(float elapsed)
        {
            if (this.audioEngine != null)
            {
                this.audioEngine.Update();
                this.music.Update(elapsed);
            }
        }

        /// <summary>
        /// The sounds (this hub): StopAll ends the music.
        /// </summary>
        public GameContext GetAudio()
        {
            return this;
        }

        public void StopAll()
        {
            this.music.StopTrack();
            this.music.CrossfadeTo("", 0f);
        }

        /// <summary>
        /// Music, sound effects and voice volumes, each 0 to 1.
        /// </summary>
        public void SetVolumes(float musicVolume, float soundVolume, float voiceVolume)
        {
            if (this.audioEngine != null)
            {
                this.music.SetMusicVolume(musicVolume);
            }
            SoundEffect.MasterVolume = soundVolume;
            this.GameSaveData.VoiceLevel = voiceVolume;
        }

        public void ClearAudioCache()
        {
            lock (this.soundCues)
            {
                this.soundCues.Clear();
            }
        }
    }
}
