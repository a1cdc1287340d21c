using System.Threading;
using Engine.Base;
using Engine.Device;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Scene;
using Gameplay;
using Microsoft.Xna.Framework.Graphics;
using Sessions;

namespace AppHost
{
    /// <summary>
    /// The game's start and state: the game registered, content categories mapped, the device,
    /// the renderer stand-in, the session, replay and online client, and the licence checks (no
    /// licence is made in this build, so the game runs as its trial).
    /// </summary>
    public partial class GameContext
    {
        private readonly ResourceCache resourceCache = new ResourceCache();
        private readonly ReplaySystem replaySystem = new ReplaySystem();
        private readonly OnlineClient onlineClient = new OnlineClient();
        private readonly bool licensed = false;
        private MainGame game;
        private DeviceManager deviceManager;
        private SceneRenderer renderer;

        public static GameContext Current()
        {
            return GetInstance();
        }

        public static GameContext GetCurrent()
        {
            return GetInstance();
        }

        internal void SetGame(MainGame game)
        {
            this.game = game;
        }

        internal MainGame GetGame()
        {
            return this.game;
        }

        /// <summary>
        /// Maps the content categories and builds the Display, device manager and renderer on the
        /// device.
        /// </summary>
        public void Boot(GraphicsDevice device)
        {
            com.talrerex.HurricaneXOL.Engine.FileSystem.Instance.MapCategories();
            this.InitInterface(device);
            this.deviceManager = new DeviceManager(device);
            this.renderer = new SceneRenderer(device, this.resourceManager);
        }

        /// <summary>
        /// Readies the calling thread to run the engine host's ticks.
        /// </summary>
        public void PrepareUpdateLoop()
        {
            Thread.CurrentThread.Name = "Update";
            Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
        }

        /// <summary>
        /// Starts the subsystems a game needs: the game's databases, a fresh replay and pads with
        /// no key held.
        /// </summary>
        public void InitializeSubsystems()
        {
            new com.talrerex.HurricaneXOL.GameLogic.HurricaneDB();
            this.replaySystem.Reset();
            com.talrerex.HurricaneXOL.Protocols.Input.VirtualGamePadManager.Instance.ClearState();
        }

        /// <summary>
        /// Whether the game runs in a window (it always does here).
        /// </summary>
        public bool GetDisplayFlag()
        {
            return true;
        }

        public bool IsHandheld()
        {
            return false;
        }

        public bool IsSaveEnabled()
        {
            return true;
        }

        /// <summary>
        /// The trial: true without a licence.
        /// </summary>
        public bool IsDemoMode()
        {
            return !this.licensed;
        }

        /// <summary>
        /// Everything is unlocked only with a licence.
        /// </summary>
        public bool IsAllUnlocked()
        {
            return this.licensed;
        }

        /// <summary>
        /// Back from an overlay: the paused sounds go on.
        /// </summary>
        public void ResumeGameplay()
        {
            this.Music.ResumeMusic();
        }

        public void ResumeMenu()
        {
            this.ResumeGameplay();
        }

        /// <summary>
        /// While the loading box is up, the game's sounds are held.
        /// </summary>
        public void OpenCommonLoadingMessageBox()
        {
            this.Music.PauseMusic();
        }

        public void HideCommonLoadingMessageBox()
        {
            this.Music.ResumeMusic();
        }

        /// <summary>
        /// Writes the names of the actors at the scene's root to the log.
        /// </summary>
        public void RecordMonsters()
        {
            IActor root = this.sceneHost.Scene.RootActor;
            for (int i = 0; i < root.GetChildNum(); i++)
            {
                Log.Instance.Info("{0}", root.GetChild(i).GetName());
            }
        }

        public OnlineClient GetMC()
        {
            return this.onlineClient;
        }

        public Session GetSessionManager()
        {
            return this.session;
        }

        public ReplaySystem GetReplaySystem()
        {
            return this.replaySystem;
        }

        public SceneHost GetSceneHost()
        {
            return this.sceneHost;
        }

        public SceneHost GetSceneManager()
        {
            return this.sceneHost;
        }

        public SceneHost GetStageManager()
        {
            return this.sceneHost;
        }

        public DeviceManager GetDeviceManager()
        {
            return this.deviceManager;
        }

        public DeviceManager GetRenderDevice()
        {
            return this.deviceManager;
        }

        public SceneRenderer GetRenderer()
        {
            return this.renderer;
        }

        public SceneRenderer GetGraphics()
        {
            return this.renderer;
        }

        public SceneRenderer GetEffectSystem()
        {
            return this.renderer;
        }

        public ResourceCache GetResourceCache()
        {
            return this.resourceCache;
        }

        public void ClearTextureCache()
        {
            this.resourceManager.InitRes();
        }

        public void ClearSfxActorPools()
        {
            this.sfxActorPools.Clear();
        }
    }
}
