using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using AppHost;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Engine.Base;
using GUIEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gameplay
{
    /// <summary>
    /// The game's start and frame: the constructor, Initialize and LoadContent (the boot order),
    /// and UpdateOverlay and RenderFrame, which drive the screen of the current phase and the
    /// overlays above it and draw them through the Display.
    /// </summary>
    internal partial class MainGame
    {
        /// <summary>
        /// The main menu's page (Content/ui), whose items are Play, Store, Achievements, New game,
        /// Load game and Quit.
        /// </summary>
        public const string MainMenuPage = "mainmenu.xml";

        /// <summary>
        /// The play-select page (Content/ui), whose items are Story, Survival, Challenge, Match,
        /// Custom, Tutorial on and Tutorial off.
        /// </summary>
        public const string PlaySelectPage = "playselect.xml";

        /// <summary>
        /// The pages (Content/ui) of the loss and win panels, whose items are Retry (Play again)
        /// and Main menu.
        /// </summary>
        public const string DefeatPage = "defeat.xml";
        public const string VictoryPage = "victory.xml";

        /// <summary>
        /// The screens shown while their phase is current, beside the main and play-select menus:
        /// the pages of the phases the flow after a level enters.
        /// </summary>
        private readonly Dictionary<GameStates.GamePhase, MenuScreen> phaseScreens = new Dictionary<GameStates.GamePhase, MenuScreen>();

        private readonly GraphicsDeviceManager graphics;
        private MenuScreen mainMenu;
        private MenuScreen playSelectMenu;
        private MenuScreen loadGameMenu;
        private MenuScreen singlePlayerSetup;
        private MenuScreen stageDirector;
        private MenuScreen modePicker;
        private MenuScreen extrasScreen;
        private VersusSettings versusSettings;
        private ModeResults.FadeTimer versusTimer;
        private LevelEndPanels.CameraRig victoryScreen;
        private Callbacks.ActionHandler prepareCallback;
        /// <summary>
        /// Whether the cutscene playing is the scripted one (else the standard one).
        /// </summary>
        private bool isScriptedCutscene;
        private bool displayChanged;
        private bool wasActive;

        /// <summary>
        /// The game; each argument names an intro slide (a UI texture) shown before the main menu.
        /// </summary>
        public MainGame(string[] args)
        {
            this.graphics = new GraphicsDeviceManager(this);
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.PreferredBackBufferHeight = 720;
            this.SetContentRoot();
            this.commandLineArgs = args;
            this.selectedIndex = -1;
            this.frameTimer = new Stopwatch();
            this.pendingFiles = new List<string>();
            this.levelsSinceCacheClear = new List<string>();
            this.particles = new List<OrbitingActor>();
            this.sceneLighting = new LanguageFonts.LightingSystem();
            this.Enemies = new MenuStyles.Enemy[] { CreateMenuStyle() };
            this.Exiting += this.OnFormClosed;
            GameContext.GetInstance().SetGame(this);
        }

        /// <summary>
        /// Builds the hub's services on the device, the engine host and its HUD, the UI and the
        /// menu screens, then the components (LoadContent starts the loading).
        /// </summary>
        protected override void Initialize()
        {
            GameContext.GetInstance().Boot(this.GraphicsDevice);
            this.engineHost = new EngineHosting.Camera(this);
            this.InitializeUI();
            this.modelLoader = new PauseMessage.ModelCache(this);
            this.engineHost.UI = new ArenaHud.ArenaHudScreen(this.engineHost, this, this.modelLoader);
            this.mainMenu = new MenuScreen(this, MainMenuPage, 0, this.OnQuit, this.OnPlayItem, this.OnStoreItem, this.OnAchievements, this.OnNewGameItem, this.OnLoadGameItem, this.OnQuit);
            this.playSelectMenu = new MenuScreen(this, PlaySelectPage, 0, this.OnBackToMainMenu, this.StartStoryMatch, this.StartSurvivalMatch, this.StartChallengeMatch, this.StartMatch, this.StartCustomMatch, this.OnTutorialOn, this.OnTutorialOff);
            this.loadGameMenu = new MenuScreen(this, "loadgame.xml", 0, this.OnBackToMainMenu, this.OnSaveChosen);
            this.singlePlayerSetup = new MenuScreen(this, null, 0, this.OnBackToMainMenu);
            this.stageDirector = new MenuScreen(this, "prepare.xml", 0, null, this.OnPrepareConfirmed);
            this.modePicker = new MenuScreen(this, null, 0, this.OnBackToMainMenu);
            this.extrasScreen = new MenuScreen(this, null, 0, this.OnBackToMainMenu);
            this.versusSettings = new VersusSettings();
            this.victoryScreen = new LevelEndPanels.CameraRig(this, VictoryPage, this.OnResultConfirmed, this.OnContinueSelected, this.GetPhaseHandler(GameStates.GamePhase.MainMenu));
            this.phaseScreens[GameStates.GamePhase.Lobby] = new MenuScreen(this, "lobby.xml", 0, this.OnBackToMainMenu, this.OnBackToMainMenu);
            this.phaseScreens[GameStates.GamePhase.Results] = new MenuScreen(this, "results.xml", 0, this.OnBackToMainMenu, this.OnBackToMainMenu);
            this.phaseScreens[GameStates.GamePhase.Ending] = new MenuScreen(this, "ending.xml", 0, this.OnBackToMainMenu, this.OnEndingConfirmed);
            this.phaseScreens[GameStates.GamePhase.VersusResult] = new MenuScreen(this, "versusresult.xml", 0, this.OnBackToMainMenu, this.OnBackToMainMenu);
            this.phaseScreens[GameStates.GamePhase.LevelSelect] = new MenuScreen(this, "levelselect.xml", 0, this.OnPlayItem, this.OnVersusLevelChosen);
            this.phaseScreens[GameStates.GamePhase.Prepare] = this.stageDirector;
            this.phaseScreens[GameStates.GamePhase.LoadGame] = this.loadGameMenu;
            this.phaseScreens[GameStates.GamePhase.Match] = new MenuScreen(this, "match.xml", 0, this.OnPlayItem);
            base.Initialize();
        }

        /// <summary>
        /// Starts the loading thread (InitializeGame) and the engine host's update loop, and the
        /// intro slides.
        /// </summary>
        protected override void LoadContent()
        {
            this.loadThread = new Thread(this.InitializeGame);
            UpdateTaskThreadManager.Instance.Add(this.loadThread);
            this.loadThread.Start();
            this.updateThread = new Thread(this.RunUpdateLoop) { IsBackground = true };
            this.updateThread.Start();
            this.ShowNextSlide();
        }

        /// <summary>
        /// The main menu's look: items slide right and grow when selected, their background
        /// brightens.
        /// </summary>
        private static MenuStyles.Enemy CreateMenuStyle()
        {
            LabelBase.FontColorSet rest = new LabelBase.FontColorSet { color = Color.Gray, borderColor = Color.Black, shadowColor = Color.Black, highLightColor = Color.Gray };
            LabelBase.FontColorSet selected = new LabelBase.FontColorSet { color = Color.White, borderColor = Color.Black, shadowColor = Color.Black, highLightColor = Color.Yellow };
            return new MenuStyles.Enemy
            {
                LabelLeftAtRest = 16f,
                LabelLeftSelected = 48f,
                FontSizeAtRest = 32f,
                FontSizeSelected = 40f,
                BackgroundColorAtRest = new Vector4(0.1f, 0.1f, 0.2f, 0.6f),
                BackgroundColorSelected = new Vector4(0.2f, 0.2f, 0.5f, 0.9f),
                BackgroundRegionAtRest = new Vector4(0f, 0f, 360f, 48f),
                BackgroundRegionSelected = new Vector4(0f, 0f, 420f, 48f),
                LabelColorsAtRest = rest,
                LabelColorsSelected = selected,
            };
        }

        /// <summary>
        /// Steps the music, the scene change, the overlays and the current phase's screen: the
        /// message box takes the input when it is up, otherwise the phase's screen does (none
        /// while a scene change runs).
        /// </summary>
        private void UpdateOverlay(float elapsed)
        {
            GameContext.GetInstance().UpdateAudio(elapsed);
            this.ApplyDisplayChanges();
            this.UpdateFocus();
            IGameInput input = InputRouter.GetInstance().GetMenuInput();
            this.animationPlayer.Update(elapsed);
            bool inputFree = this.IsReady && !this.animationPlayer.IsActive();
            if (this.IsReady && this.messageDialog.IsActive())
            {
                this.messageDialog.Update(elapsed, inputFree ? input : InputRouter.GetInstance().Idle);
                inputFree = false;
            }
            IGameInput screenInput = inputFree ? input : InputRouter.GetInstance().Idle;
            this.UpdateMenu(this.mainMenu, GameStates.GamePhase.MainMenu, elapsed, screenInput);
            this.UpdateMenu(this.playSelectMenu, GameStates.GamePhase.PlaySelect, elapsed, screenInput);
            if (this.IsReady)
            {
                this.UpdateMenu(this.achievementTracker, GameStates.GamePhase.Defeat, elapsed, screenInput);
                this.UpdateMenu(this.achievementsMenu, GameStates.GamePhase.Achievements, elapsed, screenInput);
            }
            this.UpdateMenu(this.victoryScreen, GameStates.GamePhase.Victory, elapsed, screenInput);
            foreach (KeyValuePair<GameStates.GamePhase, MenuScreen> screen in this.phaseScreens)
            {
                this.UpdateMenu(screen.Value, screen.Key, elapsed, screenInput);
            }
            switch (this.currentPhase)
            {
                case GameStates.GamePhase.Null:
                case GameStates.GamePhase.Intro:
                    this.UpdateIntro(elapsed, screenInput);
                    break;
                case GameStates.GamePhase.MainMenu:
                case GameStates.GamePhase.PlaySelect:
                case GameStates.GamePhase.Defeat:
                case GameStates.GamePhase.Victory:
                case GameStates.GamePhase.Achievements:
                    break;
                case GameStates.GamePhase.Loading:
                    this.UpdateLoadingStep(elapsed);
                    break;
                case GameStates.GamePhase.Match:
                    // The match's page goes back; confirm runs the handler StartMatch registered.
                    this.flowController.Update(elapsed, screenInput);
                    break;
                case GameStates.GamePhase.Playing:
                    this.engineHost.UI.UpdateHud(elapsed);
                    // The scene's debug keys belong to no player's pad: Back would empty the scene.
                    this.UpdateScene(elapsed, InputRouter.GetInstance().Idle);
                    break;
                case GameStates.GamePhase.WorldMap:
                    this.levelLoader.Update(elapsed, screenInput);
                    break;
                case GameStates.GamePhase.Transitioning:
                    this.WriteSaveFile();
                    break;
                case GameStates.GamePhase.Pause:
                    this.videoMenu.Update(elapsed, screenInput);
                    break;
                case GameStates.GamePhase.Exit:
                    this.Exit();
                    break;
                default:
                    // The phases reached from the main menu have no screen of their own here: back
                    // returns to the main menu.
                    if (!this.phaseScreens.ContainsKey(this.currentPhase) && (screenInput.GetKeyPressed(27) || screenInput.GetKeyPressed(310)))
                    {
                        this.OnBackToMainMenu(null, null, 0);
                    }
                    break;
            }
            if (this.IsReady)
            {
                this.UpdateServices(elapsed);
            }
        }

        /// <summary>
        /// A menu screen is shown and takes the input while its phase is current.
        /// </summary>
        private void UpdateMenu(MenuScreen menu, GameStates.GamePhase phase, float elapsed, IGameInput input)
        {
            if (this.currentPhase == phase)
            {
                if (!menu.IsActive())
                {
                    menu.Activate();
                }
                menu.Update(elapsed, input);
            }
            else if (menu.IsActive())
            {
                menu.Deactivate();
            }
        }

        /// <summary>
        /// The overlays the loading thread builds: notices, cutscenes, the button tray and the
        /// result screen.
        /// </summary>
        private void UpdateServices(float elapsed)
        {
            if (this.cameraController.IsActive())
            {
                this.cameraController.Update(elapsed);
            }
            if (this.IsCutscenePlaying())
            {
                this.UpdateCutscene(elapsed);
            }
            if (this.cutsceneTrack.IsActive())
            {
                this.cutsceneTrack.Update(elapsed);
            }
            this.UnlockedAchievements.Update(elapsed);
            if (this.currentPhase != GameStates.GamePhase.Loading && this.loadingScreen.IsActive())
            {
                this.SetLoading(false);
            }
            // The result goes once the win's panel is left, the map once its phases are left (the
            // HUD shows again), the achievement's tray once the fight is left.
            if (this.currentPhase != GameStates.GamePhase.Victory && this.fadeOutTimer != null && this.fadeOutTimer.IsActive())
            {
                this.fadeOutTimer.Deactivate();
            }
            if (this.currentPhase != GameStates.GamePhase.WorldMap && this.currentPhase != GameStates.GamePhase.Lobby && this.levelLoader.IsActive())
            {
                this.levelLoader.Deactivate();
            }
            if (this.currentPhase != GameStates.GamePhase.Playing)
            {
                this.ShowAchievementPopup(false, Point.Zero);
            }
        }

        /// <summary>
        /// The intro: the next slide (or the main menu) once the slide shown has had its time.
        /// </summary>
        private void UpdateIntro(float elapsed, IGameInput input)
        {
            if (this.introSlideShow == null)
            {
                return;
            }
            if (this.introSlideShow.IsActive())
            {
                this.introSlideShow.Update(elapsed, input);
            }
            if (this.NextPhase != GameStates.GamePhase.MainMenu && this.introSlideShow.IsSlideDone && !this.animationPlayer.IsActive())
            {
                this.ShowNextSlide();
            }
        }

        /// <summary>
        /// A level loading (BeginLevel) shows its progress and starts once loaded, after the
        /// cutscene its catalog record names (which takes the loading screen's place); a match
        /// waiting for the effects goes on through UpdateLoading.
        /// </summary>
        private void UpdateLoadingStep(float elapsed)
        {
            if (!this.isStartPending)
            {
                this.UpdateLoading(elapsed);
                return;
            }
            if (this.IsCutscenePlaying())
            {
                return;
            }
            if (!this.loadingScreen.IsActive())
            {
                this.SetLoading(true);
            }
            this.UpdateLoadingProgress(elapsed);
            if (this.IsLevelLoadFinished() && !this.animationPlayer.IsActive())
            {
                this.loadingScreen.SetPercent(100);
                if (this.GetCurrentLevelInfo().ScriptedCutscene == "" && this.GetCurrentLevelInfo().StandardCutscene == "")
                {
                    this.QueueScreen(this.NextPhase);
                }
                else
                {
                    this.PlayLevelCutscene(this.enterNextPhaseCallback);
                }
            }
        }

        /// <summary>
        /// The arena pauses when the window loses the focus, and goes on when it gets it back.
        /// </summary>
        private void UpdateFocus()
        {
            if (this.IsActive == this.wasActive || !this.IsSettingsReady())
            {
                return;
            }
            this.wasActive = this.IsActive;
            if (this.IsActive)
            {
                this.ResumeFromOverlay();
            }
            else
            {
                this.PauseArenaIfPlaying();
            }
        }

        /// <summary>
        /// Draws, through the Display, the current phase's screen, the overlays and the scene
        /// change's cover on top.
        /// </summary>
        private void RenderFrame(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.GraphicsDevice.Clear(Color.Black);
            Display display = GameContext.GetInstance().GetInterfaceManager();
            display.Begin(0, 0);
            switch (this.currentPhase)
            {
                case GameStates.GamePhase.Null:
                case GameStates.GamePhase.Intro:
                    if (this.introSlideShow != null && this.introSlideShow.IsActive())
                    {
                        this.introSlideShow.Draw(elapsed);
                    }
                    break;
                case GameStates.GamePhase.Playing:
                    this.engineHost.UI.DrawHud(elapsed);
                    break;
                case GameStates.GamePhase.Pause:
                    this.videoMenu.Draw(elapsed);
                    break;
                case GameStates.GamePhase.WorldMap:
                    this.levelLoader.Draw(elapsed);
                    break;
            }
            if (this.mainMenu.IsActive())
            {
                this.mainMenu.Draw(elapsed);
            }
            if (this.playSelectMenu.IsActive())
            {
                this.playSelectMenu.Draw(elapsed);
            }
            if (this.victoryScreen.IsActive())
            {
                this.victoryScreen.Draw(elapsed);
            }
            foreach (MenuScreen screen in this.phaseScreens.Values)
            {
                if (screen.IsActive())
                {
                    screen.Draw(elapsed);
                }
            }
            if (this.IsReady)
            {
                this.DrawServices(elapsed);
            }
            this.animationPlayer.Draw(elapsed);
            display.End();
        }

        private void DrawServices(float elapsed)
        {
            if (this.achievementTracker.IsActive())
            {
                this.achievementTracker.Draw(elapsed);
            }
            if (this.achievementsMenu.IsActive())
            {
                this.achievementsMenu.Draw(elapsed);
            }
            if (this.IsCutscenePlaying())
            {
                this.DrawCutscene(elapsed);
            }
            if (this.loadingScreen.IsActive())
            {
                this.loadingScreen.Draw(elapsed);
            }
            if (this.fadeOutTimer != null && this.fadeOutTimer.IsActive())
            {
                this.fadeOutTimer.Draw(elapsed);
            }
            this.UnlockedAchievements.Draw(elapsed);
            if (this.messageDialog.IsActive())
            {
                this.messageDialog.Draw(elapsed);
            }
            if (this.cameraController.IsActive())
            {
                this.cameraController.Draw(elapsed);
            }
        }

        /// <summary>
        /// Whether a cutscene (standard or scripted) is playing.
        /// </summary>
        public bool IsCutscenePlaying()
        {
            return this.isScriptedCutscene ? this.scriptedCutscenePlayer.IsActive() : this.standardCutscenePlayer.IsActive();
        }

        /// <summary>
        /// The window goes full screen or back to a window (at the next frame, on the game's
        /// thread).
        /// </summary>
        private void ApplyDisplayFlag(bool fullScreen)
        {
            if (this.graphics.IsFullScreen != fullScreen)
            {
                this.graphics.IsFullScreen = fullScreen;
                this.displayChanged = true;
            }
        }

        /// <summary>
        /// The back buffer back at the game board's size, 1280x720 (at the next frame).
        /// </summary>
        private void RestoreGameBoardSize()
        {
            this.graphics.PreferredBackBufferWidth = 1280;
            this.graphics.PreferredBackBufferHeight = 720;
            this.displayChanged = true;
        }

        private void ApplyDisplayChanges()
        {
            if (this.displayChanged)
            {
                this.displayChanged = false;
                this.graphics.ApplyChanges();
            }
        }

        /// <summary>
        /// Reads nothing the frame needs beyond the pads (Update refreshes them): it takes the
        /// disconnected-pad notice away once the first pad is back.
        /// </summary>
        private void PollFrameInput()
        {
            if (this.IsReady)
            {
                this.DismissGamePadNotice(null);
            }
        }

        /// <summary>
        /// Time stands still while IsFrozen is set.
        /// </summary>
        private bool IsTimeFrozen()
        {
            return this.IsFrozen;
        }

        /// <summary>
        /// The game ends: the music stops and, with release, the sounds loaded are freed.
        /// </summary>
        private void Shutdown(bool release)
        {
            GameContext.GetInstance().GetAudio().StopAll();
            if (release)
            {
                GameContext.GetInstance().ClearAudioCache();
            }
        }
    }
}
