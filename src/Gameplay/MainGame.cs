/*
 * MainGame is the XNA game object and also serves as the IGameShop used by the protocol layer. It
 * holds the gameplay, menu, cutscene and audio state shown in the field list. InitializeGame loads
 * localization and settings, then starts two worker threads, one for particle-effect definitions
 * and one for UI textures. While those run, it builds services and the arena, loads post-process
 * pipelines and particle systems from the file listings, and finally joins both threads.
 * RunUpdateLoop ticks engineHost forever. OnFormClosed and EndRun tear things down in a fixed
 * order.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Text;
using Engine.Base;
using GUIEngine;
using static GUIEngine.Control;
using static GUIEngine.LabelBase;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Design;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Engine.Packing;
using Engine.Scene.Actor;

namespace Gameplay
{
    internal partial class MainGame : Microsoft.Xna.Framework.Game, com.talrerex.HurricaneXOL.Protocols.IGameShop
    {
        public bool IsFrozen;
        private GameMode gameMode;
        /// <summary>
        /// Created by CreateArena during InitializeGame and attached to engineHost and levelLoader
        /// before its own Initialize runs.
        /// </summary>
        private IGameArena arena;
        /// <summary>
        /// Ticked repeatedly by RunUpdateLoop and handed to the arena during InitializeGame; the
        /// loop tolerates it being null.
        /// </summary>
        private EngineHosting.Camera engineHost;
        private SoundListenerPos soundListenerPos;
        private byte[] fileBuffer;
        private Thread loadThread;
        public bool IsReady;
        private EventWaitHandle resumeEvent;
        private bool isInitialized;
        private bool isRunningLoop;
        private Thread updateThread;
        private bool isDirty;
        private PreloadLists.PlayerProfile profile;
        private bool isNetworkReady;
        private List<string> pendingFiles;
        private List<string> levelsSinceCacheClear;
        private bool clearCachesBeforeLoad;
        private string loadingLevelName;
        private string loadingLevelFile;
        private GameSaveData.DifficultyLevel difficulty;
        private GameStartState startState;
        private Callbacks.ActionHandler currentScreen;
        private long elapsedTicks;
        private int frameCount;
        private GameStates.GamePhase currentPhase;
        public GameStates.GamePhase NextPhase;
        private Thread levelLoadThread;
        private bool isStartPending;
        private bool isFading;
        /// <summary>
        /// Runs LoadEffectsFromXml; it is started and joined inside InitializeGame.
        /// </summary>
        private Thread effectThread;
        private Thread assetThread;
        private int loadProgress;
        private int maxProgress;
        private Stopwatch frameTimer;
        private GameStates.GamePhase phaseAfterSave;
        private bool skipProgressCopy;
        private Callbacks.ActionHandler afterSaveCallback;
        private StorageDevice storageDevice;
        private IAsyncResult storageResult;
        private bool isStorageSelected;
        private PlayerIndex activePlayer;
        private bool isTransitioning;
        private bool isGameOver;
        public static readonly int MaxSaveSlots;
        private FontColorSet titleFontColors;
        private FontColorSet bodyFontColors;
        private Page mainPage;
        private Page optionsPage;
        private Color highlightColor;
        private Color dimColor;
        private Color shadowColor;
        private FontColorSet selectedFontColors;
        private FontColorSet disabledFontColors;
        private FontColorSet hoverFontColors;
        private FontColorSet warningFontColors;
        public List<Page> PageStack;
        public Point CursorPosition;
        private Point lastCursorPosition;
        private IntLabel scoreLabel;
        private Label titleLabel;
        private ListBox saveSlotList;
        private Page loadPage;
        private Page settingsPage;
        private StaticImage backgroundImage;
        private MenuItem[] menuItems;
        private Page creditsPage;
        private Page pausePage;
        private Page gameOverPage;
        private Point menuOffset;
        private Page helpPage;
        private string currentPageName;
        private List<Page> pageHistory;
        private LevelList[] buttons;
        private Label statusLabel;
        private Page confirmPage;
        private ListBox levelList;
        private List<Page> overlayPages;
        private Page hudPage;
        private Page inventoryPage;
        private IntLabel moneyLabel;
        private TextMenu textMenu;
        private FontColorSet linkFontColors;
        private FontColorSet activeFontColors;
        private FontColorSet inactiveFontColors;
        private FontColorSet errorFontColors;
        private FontColorSet headerFontColors;
        private Color accentColor;
        private Color backColor;
        private Color borderColor;
        private MessageBoxes.LocalizedText messageDialog;
        private MessageBoxes.LocalizedText arcadeMessageDialog;
        private IntroSlides.AchievementTracker introSlideShow;
        public App.Selector.ControllerOverlay UnlockedAchievements;
        private Notices.CameraRig cameraController;
        private PlayerStatus.PlayerState playerStatusScreen;
        private LevelCatalog.Camera levelLoader;
        private MatchFlow.FlowController flowController;
        private LoadingProgress.EnemyWave loadingScreen;
        private HurricaneX.UI.UISound uiSound;
        public ProfileScreen.ProfileLoader LeaderboardClient;
        private ModeResults.FadeTimer fadeOutTimer;
        private ModeResults.FadeTimer slideTimer;
        private ModeResults.FadeTimer pulseTimer;
        private ModeResults.FadeTimer blinkTimer;
        private ModeResults.FadeTimer shakeTimer;
        private ModeResults.FadeTimer flashTimer;
        private ModeResults.FadeTimer bounceTimer;
        public App.Menus.VideoMenuScreen videoMenu;
        private AchievementListing.AchievementList achievementListScreen;
        private StoryShop.ShopPanel storyShopPanel;
        private QuestLog.QuestState questState;
        private DailyRewardsScreen.DailyRewards dailyRewardsPanel;
        private StoreScreen.AchievementSync shopScreen;
        private Matchmaking.MatchmakingService matchmakingScreen;
        private CutscenePlayback.DialogBox standardCutscenePlayer;
        private ScriptedCutscenes.MusicTrack scriptedCutscenePlayer;
        private SceneFades.AnimationClip animationPlayer;
        private CutsceneQueue.CutsceneTrack cutsceneTrack;
        private Challenges.ChallengeTracker challengeTracker;
        private LevelEndPanels.CameraRig achievementTracker;
        private Statistics.StatsCounter statsTracker;
        private AchievementsPage.BannerNotifier achievementsMenu;
        public LanguageSelect.LeaderboardClient LanguageScreen;
        private ControllerMapping.ControllerMapper controllerMapper;
        private PauseMessage.ModelCache modelLoader;
        public TeamSetupScreen.AudioMixer TeamSetupPanel;
        private LobbyPanel.AmbientSound ambientTrack;
        public Leaderboards.ButtonHandler ClickHandler;
        private InputBinding.InputMapper inputBindings;
        public ControllerSetupScreen.ControllerConfig ControllerSetup;
        internal OnPlaySound playSoundCallback;
        private Callbacks.ActionHandler effectPlayer;
        private Callbacks.ActionHandler continueAfterResultCallback;
        private Callbacks.ActionHandler ambientPlayer;
        private Callbacks.ActionHandler menuPlayer;
        private Callbacks.ActionHandler victoryPlayer;
        private OnEvent onConfirm;
        private OnEvent onCancel;
        private Callbacks.ActionHandler startStoryCallback;
        private Callbacks.ActionHandler beginPendingLevelCallback;
        private Callbacks.ActionHandler exitToMenuCallback;
        internal Callbacks.ActionHandler cutsceneEndCallback;
        private LevelCatalog.Camera.CameraMode cameraView;
        private bool isCameraLocked;
        private bool isDebugMode;
        private bool isMultiplayer;
        private GameStates.GamePhase chosenPlayPhase;
        private LanguageFonts.LightingSystem sceneLighting;
        private float fadeAlpha;
        private float volume;
        public MenuStyles.Enemy[] Enemies;
        private Callbacks.ActionHandler enterNextPhaseCallback;
        private string[] commandLineArgs;
        private int selectedIndex;
        internal Callbacks.ActionHandler loadStoryProgressCallback;
        internal Callbacks.ActionHandler cameraState;
        public bool IsStarted;
        private Dictionary<GameStates.GamePhase, OnEvent> eventHandlers;
        private Callbacks.ActionHandler closeAchievementListCallback;
        private OnEvent confirmHandler;
        private OnEvent exitHandler;
        private OnEvent restartLevelHandler;
        private Callbacks.ActionHandler fadeInCallback;
        private Callbacks.ActionHandler openLobbyCallback;
        private GameStates.GamePhase pendingMatchPhase;
        private RenderTarget2D backBuffer;
        private float cameraShake;
        public float Brightness;
        private float elapsedSeconds;
        private List<OrbitingActor> particles;
        private IGameCharacter player;
        private int score;
        /// <summary>
        /// Becomes true in InitializeGame only after LoadSettings returns; read through
        /// IsSettingsReady.
        /// </summary>
        private bool settingsReady;
        /// <summary>
        /// Stored and returned unchanged by the launch-argument accessors at the end of the class.
        /// </summary>
        private string launchArgument;
        private FontColorSet defaultFontColors;

        public GameMode GetGameMode()
        {
            return this.gameMode;
        }

        /// <summary>
        /// Reports whether settings have been loaded; it stays false until something calls
        /// SetSettingsReady(true), which InitializeGame does right after LoadSettings.
        /// </summary>
        public bool IsSettingsReady()
        {
            return this.settingsReady;
        }

        public void SetSettingsReady(bool ready)
        {
            this.settingsReady = ready;
        }

        /// <summary>
        /// Has no exit condition, so it can only sensibly run on its own thread. After a 500 ms
        /// start delay and PrepareUpdateLoop, each pass ticks the engine and sleeps about 5 ms, so
        /// tick rate depends on Tick duration plus the OS sleep granularity.
        /// </summary>
        private void RunUpdateLoop()
        {
            Thread.Sleep(500);
            AppHost.GameContext.GetInstance().PrepareUpdateLoop();
            while (true)
            {
                // Checked every pass rather than once, so the loop can spin harmlessly until
                // engineHost is assigned and keeps working if it is replaced.
                if (engineHost != null)
                {
                    engineHost.Tick();
                }
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Brings the game up in two phases. Steps outside the try block (localization through
        /// InitializeSubsystems and InitRes) let exceptions propagate to the caller. Steps inside
        /// it only log their errors.
        /// </summary>
        private void InitializeGame()
        {
            // The whole body is gated by feature flag 40; when the flag is off the method returns
            // without loading anything.
            if (FeatureSwitches.FeatureFlags.IsEnabled(40))
            {
                Thread.Sleep(15);
                // Localization and settings are loaded before SetSettingsReady(true), so anything
                // polling IsSettingsReady sees true only once settings exist.
                LoadLocalizationXml();
                AppHost.GameContext.GetInstance().LoadSettings();
                SetSettingsReady(true);
                // Effect and texture preloading run concurrently with the rest of initialization.
                // They are joined at the end of the try block, so an exception thrown earlier in
                // that block skips the joins and the threads keep running.
                effectThread = new Thread(LoadEffectsFromXml);
                effectThread.Start();
                Thread textureLoadThread = new Thread(PreloadTextures);
                textureLoadThread.Start();
                InitializeServices();
                // Passes the negation of the stored display flag, so a stored true results in
                // ApplyDisplayFlag(false).
                ApplyDisplayFlag(!AppHost.GameContext.GetInstance().GetDisplayFlag());
                // The arena is attached to engineHost and to the level loader (built by
                // InitializeServices above) before arena.Initialize receives engineHost. The null
                // check further down only logs, so a null arena would already have failed here.
                arena = CreateArena();
                engineHost.AttachArena(arena);
                levelLoader.Attach(arena);
                arena.Initialize(engineHost);

                // Subsystems and resources are initialized only after the arena is attached and
                // initialized.
                AppHost.GameContext.GetInstance().InitializeSubsystems();
                AppHost.GameContext.GetInstance().GetResourceManager().InitRes();
                try
                {
                    if (arena == null)
                    {
                        Engine.Base.Log.Instance.Info("No arena instance", new object[0]);
                    }
                    RestoreGameBoardSize();
                    AppHost.GameContext.GetInstance().GetSessionManager().Start();
                    // Looks the profile up by the key "playerProfile"; if the lookup yields null,
                    // nothing is refreshed.
                    PreloadLists.PlayerProfile loadedProfile = PreloadLookup.LevelLoaderProvider.GetInstance().Find("playerProfile");

                    if (loadedProfile != null)
                    {
                        loadedProfile.Refresh();
                    }

                    #region Load Post Effect
                    // Each XML under "Post Effects" becomes a pipeline name. For example, "Post
                    // Effects\Bloom.xml" becomes "Post Effects/Bloom.xml", its last segment is
                    // "Bloom.xml", and dropping the last 4 characters leaves "Bloom". A failure on
                    // one file is logged and the loop moves on.
                    List<string> files = FileSystem.Instance.GetFiles(PackingOptions.Misc, "Post Effects", "*.xml");
                    foreach (var file in files)
                    {
                        try
                        {
                            string tmp = file.Replace('\\', '/');
                            string[] segs = tmp.Split('/');
                            string effectName = segs[segs.Length - 1];
                            // A last segment shorter than 4 characters makes Substring throw,
                            // which lands in the per-file catch.
                            effectName = effectName.Substring(0, effectName.Length - 4);
                            AppHost.GameContext.GetInstance().GetRenderer().LoadPostProcessPipelineByName(effectName);
                        }
                        catch (Exception)
                        {
                            Engine.Base.Log.Instance.Warn("Failed to load post process pipeline:[{0}]", new object[] { file });
                        }
                    }
                    #endregion

                    #region Load particle systems
                    //load particle system
                    var particleFiles = FileSystem.Instance.GetFiles(PackingOptions.Misc, "ParticleSystem", "*.xml");
                    // Particle paths are split on '/' when they contain "ParticleSystem/",
                    // otherwise on '\'. Only the last segment is used, so the choice only matters
                    // for finding the file name.
                    foreach (var file in particleFiles)
                    {
                        try
                        {
                            string[] segs;
                            if (file.Contains("ParticleSystem/"))
                            {
                                segs = file.Split('/');
                            }
                            else
                            {
                                segs = file.Split('\\');
                            }
                            string particleName = segs[segs.Length - 1];
                            // Removes the last 11 characters of the file name; a name of 20
                            // characters keeps its first 9. A name shorter than 11 makes Substring
                            // throw, and the catch logs it.
                            particleName = particleName.Substring(0, particleName.Length - 11);

                            AppHost.GameContext.GetInstance().LoadParticleSystem(particleName);
                        }
                        catch (Exception)
                        {
                            Engine.Base.Log.Instance.Warn("Failed to load particle system:[{0}]", new object[] { file });
                        }
                    }
                    #endregion

                    // Join threads
                    effectThread.Join();
                    // Both worker threads must finish before InitializeGame returns normally, so
                    // callers can rely on effects and textures being requested by then.
                    textureLoadThread.Join();
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the stack trace is dropped and the
                    // method returns normally.
                    Engine.Base.Log.Instance.Warn(ex.Message, new object[0]);
                }
            }
        }

        /// <summary>
        /// Runs on effectThread. It reads the particle-system index and asks the EffectManager for
        /// each listed effect by name, which loads it. No try block is used here, unlike the file
        /// loops in InitializeGame.
        /// </summary>
        private void LoadEffectsFromXml()
        {
            string index = "Particle System/particle-system-index.xml";
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops the document from fetching external entities or DTDs while
            // loading.
            doc.XmlResolver = null;
            doc.Load(FileSystem.Instance.LoadStream(PackingOptions.Misc, index));
            XmlNodeList nodeList = doc.SelectNodes("root/module");
            for (int i = 0; i < nodeList.Count; i++)
            {
                // InnerXml of each root/module node is taken as the effect name, so a module is
                // expected to contain only the name text; any child markup would become part of
                // the name.
                AppHost.GameContext.GetInstance().GetGraphics().EffectManager.GetEffectByName(nodeList[i].InnerXml);//load particle system effect
            }
        }

        /// <summary>
        /// Runs on its own thread from InitializeGame. Feature flag 44 turns it into a no-op.
        /// Otherwise it requests every texture in the Common and Battle folders, and a failing file
        /// is silently skipped.
        /// </summary>
        private void PreloadTextures()
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(44))
            {
                return;
            }

            #region Preload textures
            var files = FileSystem.Instance.GetFiles(PackingOptions.UI, "Textures/Common");
            foreach (var file in files)
            {
                try
                {
                    AppHost.GameContext.GetInstance().GetRenderer().GetTextureByName(file, false);
                }
                catch (Exception)
                {
                }
            }

            var files2 = FileSystem.Instance.GetFiles(PackingOptions.UI, "Textures/Battle");
            foreach (var file in files2)
            {
                try
                {
                    AppHost.GameContext.GetInstance().GetRenderer().GetTextureByName(file, false);
                }
                catch (Exception)
                {
                }
            }
            // These two Battle textures are requested by name after the folder passes and outside
            // any try, so an exception here ends the thread.
            AppHost.GameContext.GetInstance().GetRenderer().GetTextureByName("Textures/Battle/Start-1P-Button-A.bmp", false);
            AppHost.GameContext.GetInstance().GetRenderer().GetTextureByName("Textures/Battle/Start-1P-Button-B.bmp", false);

            #endregion
        }

        /// <summary>
        /// Shutdown(true) runs before the data pack is closed; afterwards all three volumes are set
        /// back to 1.
        /// </summary>
        private void OnFormClosed(object sender, System.EventArgs e)
        {
            this.Shutdown(true);
            ContentPacker.Instance.CloseGameDataPack();
            AppHost.GameContext.GetInstance().SetVolumes(1f,1f,1f);
            return;
        }


        #region IGameShop Members

        /// <summary>
        /// Fulfils IGameShop by delegating to Game.Exit, which lets the framework end the run loop
        /// and reach EndRun.
        /// </summary>
        public void ExitGame()
        {
            base.Exit();
        }
        #endregion


        #region Game members
        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void EndRun()
        {
            // Teardown runs in this order: release the update task threads, close network logging,
            // start the process whose path comes from feature string 2628, and only then let the
            // base Game finish ending the run.
            UpdateTaskThreadManager.Instance.ReleaseAllThread();
            com.talrerex.HurricaneXOL.Protocols.NetworkLoggingManager.Instance.Close();

            Process.Start(FeatureSwitches.FeatureFlags.GetString(2628));//launch child process.
            base.EndRun();
        }
        #endregion

        #region Game Framework Entry Methods

        /// <summary>
        /// Points the ContentManager at GlobalSettings.BasePath, so asset names passed to
        /// Content.Load are resolved relative to it. The method returns true unconditionally.
        /// </summary>
        private bool SetContentRoot()
        {

            //set default dir

            base.Content.RootDirectory = GlobalSettings.BasePath;
            return true;
        }
        #endregion



        /// <summary>
        /// NoInlining keeps this accessor as its own call instead of letting the JIT fold it into
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLaunchArgument()
        {
            return this.launchArgument;
        }

        /// <summary>
        /// Also marked NoInlining, so writes go through a real call like the getter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLaunchArgument(string value)
        {
            this.launchArgument = value;
        }
    }
}
