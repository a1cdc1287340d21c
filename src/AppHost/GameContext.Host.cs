using System.Collections.Generic;
using System.IO;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Scene;
using Microsoft.Xna.Framework.Audio;
using Progression;
using Sessions;

namespace AppHost
{
    /// <summary>
    /// What the engine host and its services reach: the game facade (save, achievements, tips), the
    /// scene, static meshes, the session record, the audio listener and sound cues.
    /// </summary>
    public partial class GameContext : IGameFacade
    {
        private readonly SceneHost sceneHost = new SceneHost();
        private readonly Session session = new Session();
        private readonly AudioListener audioListener = new AudioListener();
        private readonly Dictionary<string, SoundEffect> soundCues = new Dictionary<string, SoundEffect>();
        private AchievementTracker achievementTracker;
        private bool gameTipSystemShown;
        private bool gameTipSystemVisible;

        /// <summary>
        /// Kept in the save record's achievement flags.
        /// </summary>
        public IAchievment AchievmentSystem
        {
            get
            {
                if (this.achievementTracker == null)
                    this.achievementTracker = new AchievementTracker(this.GameSaveData.archievements);
                return this.achievementTracker;
            }
        }

        public void ShowGameTipSystem(bool show)
        {
            this.gameTipSystemShown = show;
        }

        public void SetGameTipSystemVisible(bool visible)
        {
            this.gameTipSystemVisible = visible;
        }

        /// <summary>
        /// Nothing records video on this platform, so there is nothing to stop.
        /// </summary>
        public void StopVideoRecordiing()
        {
        }

        public Session GetSession()
        {
            return this.session;
        }

        /// <summary>
        /// The listener sounds are heard from.
        /// </summary>
        public AudioListener GetAudioListener()
        {
            return this.audioListener;
        }

        /// <summary>
        /// A static mesh actor named name, disabled and frozen until attached (the mesh loader is
        /// not rebuilt: its renderable is the plain one).
        /// </summary>
        public RenderableActor CreateMesh(string name)
        {
            RenderableActor actor = new RenderableActor();
            actor.SetName(name);
            actor.SetEnable(false);
            actor.Renderable.Freeze(true);
            return actor;
        }

        /// <summary>
        /// Plays the cue Sound/&lt;name&gt;.wav once and returns it playing; a name with no file is
        /// silent (null).
        /// </summary>
        public SoundEffectInstance PlayCue(string name)
        {
            SoundEffect sound;
            lock (this.soundCues)
            {
                if (!this.soundCues.TryGetValue(name, out sound))
                {
                    string path = "Sound/" + name + ".wav";
                    if (FileSystem.Instance.FileExist(PackingOptions.Misc, path))
                    {
                        using (Stream stream = FileSystem.Instance.LoadStream(PackingOptions.Misc, path))
                            sound = SoundEffect.FromStream(stream);
                    }
                    this.soundCues[name] = sound;
                }
            }
            if (sound == null)
                return null;
            SoundEffectInstance instance = sound.CreateInstance();
            instance.Play();
            return instance;
        }
    }
}
