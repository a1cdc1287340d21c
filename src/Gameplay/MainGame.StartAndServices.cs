/*
 * Drives the game's phase flow: starting a level, recording a level clear, moving between screens,
 * and building the UI handlers and service objects at startup. Most screen changes share one
 * pattern: a target phase is stored in NextPhase, then ChangeScene runs a transition whose
 * completion callback, enterNextPhaseCallback (bound to EnterNextPhase in InitializeUI), calls
 * ChangeState(NextPhase). InitializeUI must run before any method that passes
 * enterNextPhaseCallback, prepareCallback or effectPlayer, because those delegates are created
 * there. InitializeServices creates the result timers, levelLoader, videoMenu and screens the flow
 * methods use. RecordLevelClear chooses and activates one timer as fadeOutTimer, and
 * ContinueAfterResult reads fadeOutTimer.IsActive() to pick its route.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Engine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Protocols;
using HurricaneX.UI;
using App.Menus;
using App.Selector;

namespace Gameplay
{
    internal partial class MainGame : Microsoft.Xna.Framework.Game, IGameShop
    {
        /// <summary>
        /// Picks one of three routes out of the level start: team setup for level index 3, a direct
        /// save-and-continue on handheld devices, or a scene transition chosen by game mode.
        /// startState is reset to Normal before the branch, so every route begins from that state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartLevel()
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(164))
            {

            }
            else
            {
                startState = GameStartState.Normal;
                // Level index 3 goes to team setup before any other check, so on a handheld device
                // this mode also skips the save copy.
                if (levelLoader.GetLevelIndex() == 3)
                {
                    // The pending flag is set before the phase is queued; the phase itself only
                    // changes later, when the scene transition completes and EnterNextPhase runs.
                    TeamSetupPanel.IsPending = true;
                    QueueScreen(GameStates.GamePhase.TeamSetup);
                }
                else if (AppHost.GameContext.GetInstance().IsHandheld())
                {
                    CopyProgressToSave();
                    // ContinueAfterResult is called directly here rather than as a scene callback,
                    // and it never reads its argument, so null is enough.
                    ContinueAfterResult(null);
                }
                else
                {
                    if (gameMode == GameMode.Vs)
                    {
                        // The target phase is stored first, because the enterNextPhaseCallback callback
                        // (EnterNextPhase) reads NextPhase when the transition finishes.
                        NextPhase = GameStates.GamePhase.Lobby;
                        ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
                    }
                    else
                    {
                        // The camera mode is looked up by the hash of the current entry's name:
                        // scroll GetScrollIndex(), entry GetLevelIndex(). ContinueAfterResult
                        // repeats this same lookup on each of its level routes.
                        LevelCatalog.Camera.CameraMode playerInfo;
                        levelLoader.GetLevelTable().TryGetValue(Utility.GetStringHash(levelLoader.GetScrolls()[levelLoader.GetScrollIndex()].Entries[levelLoader.GetLevelIndex()].Name), out playerInfo);
                        playerInfo.UpdateState(false);

                        // The completion callback here is effectPlayer (HandleEffect), not
                        // enterNextPhaseCallback, so NextPhase is not consulted on this route.
                        PlayTransition(0.25f, false, Vector3.Zero, effectPlayer, null);
                    }
                }
            }
        }
        /// <summary>
        /// Takes an object so it matches the callback shape used by the scene helpers; startState
        /// is reset before the switch to the Start phase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetStartState(object obj)
        {

            startState = GameStartState.Normal;
            ChangeState(GameStates.GamePhase.Start);
        }

        /// <summary>
        /// Matches the GUI event signature; the retry phase is entered only once the transition
        /// finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayMenuSelected(GUIEngine.Control control, object arg1, int isDoubleClick)
        {
            NextPhase = GameStates.GamePhase.Retry;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }

      [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetSession()
        {
            // The result is submitted before Save, so whatever SubmitResult records is part of
            // what Save writes.
            levelLoader.SubmitResult(null, null, -1024);
            levelLoader.Save();
        }

       
        /// <summary>
        /// Fades in, then copies the result timer's active state onto the level loader. With an
        /// active timer it takes one of three routes (first chapter, skip-prepare without energy,
        /// or the default cutscene-and-results path); with an inactive timer it goes straight to
        /// the Lobby.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ContinueAfterResult(object obj)
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(168))
            {
                PlayFadeIn(0.25f, false, Vector3.Zero);
                levelLoader.SetActive(fadeOutTimer.IsActive());
                if (fadeOutTimer.IsActive())
                {
                    if (levelLoader.IsFirstChapter())
                    {
                        LevelCatalog.Camera.CameraMode playerInfo1;
                        levelLoader.GetLevelTable().TryGetValue(Utility.GetStringHash(levelLoader.GetScrolls()[levelLoader.GetScrollIndex()].Entries[levelLoader.GetLevelIndex()].Name), out playerInfo1);
                        playerInfo1.UpdateState(false);
                        // This route returns before the progress step and pending flag are cleared
                        // below, so those keep their current values.
                        ChangeState(GameStates.GamePhase.Lobby);
                        return;
                    }
                    else if (GetSettings().IsSkipPrepareUI && !IsEnergyGranted())
                    {
                        LevelCatalog.Camera.CameraMode str;
                        levelLoader.GetLevelTable().TryGetValue(Utility.GetStringHash(levelLoader.GetScrolls()[levelLoader.GetScrollIndex()].Entries[levelLoader.GetLevelIndex()].Name), out str);
                        str.UpdateState(false);
                        startState = GameStartState.Normal;
                        ChangeScene(0.3f, 0.3f, false, Vector3.Zero, prepareCallback, levelLoader.GetCurrentEntry().Name);
                    }
                    else
                    {
                        LevelCatalog.Camera.CameraMode playerInfo;
                        levelLoader.GetLevelTable().TryGetValue(Utility.GetStringHash(levelLoader.GetScrolls()[levelLoader.GetScrollIndex()].Entries[levelLoader.GetLevelIndex()].Name), out playerInfo);
                        playerInfo.UpdateState(false);
                        // The intro clip is queued before the outro clip, so they play in that
                        // order ahead of the Results phase.
                        cutsceneTrack.Enqueue(levelLoader.IntroClip);
                        cutsceneTrack.Enqueue(levelLoader.OutroClip);
                        QueueScreen(GameStates.GamePhase.Results);
                    }
                    // Reached only by the skip-prepare and default routes; both clear the loader's
                    // progress step and pending flag.
                    levelLoader.SetProgressStep(LevelCatalog.Camera.ProgressStep.None);
                    levelLoader.SetPending(false);
                    return;
                }
                ChangeState(GameStates.GamePhase.Lobby);
            }
        }
        /// <summary>
        /// videoMenu is created only on handheld devices in InitializeServices, so this call needs
        /// that device type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearOverlays()
        {
            videoMenu.OnShown();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OpenPauseMenu()
        {
            // Leaving early on other devices keeps the method away from videoMenu, which exists
            // only on handheld devices.
            if (!AppHost.GameContext.GetInstance().IsHandheld())
            {
                return;
            }
            videoMenu.SetPageFlags(VideoMenuScreen.PageFlags.Paused);
            videoMenu.PlayVideo(FeatureSwitches.FeatureFlags.GetString(6560));
            QueueScreen(GameStates.GamePhase.Pause);
        }

        /// <summary>
        /// Ends the arena's current level, marks the game as fading, picks which result timer
        /// becomes fadeOutTimer, fills it with the clear data, activates it, and submits the score.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecordLevelClear(string chapterName, string levelName, GameSaveData.ClearRecord record, GameSaveData.ClearDetailsRecord details, bool isNewRecord,
            int curSelectUserName, GameSaveData.ClearScoreCoop savelocalscore, GameSaveData.ClearScoreCoop webscore, bool uploadscore)
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(172))
            {
                arena.EndCurrentLevel(true);

                isFading = true;
                if (isNewRecord)
                {
                    // For a new record, -1 selects bounceTimer, 0 shakeTimer and 1 versusTimer;
                    // any other value leaves fadeOutTimer as it was, for example slideTimer set by
                    // OnCampaignSelected.
                    if(curSelectUserName == -1)
                    {
                        fadeOutTimer = bounceTimer;
                    }
                    else if(curSelectUserName == 0)
                    {
                        fadeOutTimer = shakeTimer;
                    }
                    else if(curSelectUserName == 1)
                    {
                        fadeOutTimer = versusTimer;
                    }
                    fadeOutTimer.HasOpenedAll = true;
                }
                else
                {
                    // Without a new record the timer is only reassigned when the game mode is 0,
                    // choosing slide or pulse by the arena's flag; in other modes the previous
                    // timer is reused.
                    if(GetGameMode() == 0)
                    {
                        bool m_useYongLoh = arena.GetIsUseYongLoh();
                        if(m_useYongLoh)
                        {
                            fadeOutTimer = slideTimer;
                        }
                        else
                        {
                            fadeOutTimer = pulseTimer;
                        }
                    }
                    fadeOutTimer.HasOpenedAll = false;
                }
                // The data is passed after HasOpenedAll is set, so the chosen timer gets both the
                // flag and the clear details together; then the result shows, and the level keeps
                // its clear.
                fadeOutTimer.ChangeData(chapterName, levelName, record, details, savelocalscore, webscore, uploadscore);
                fadeOutTimer.Activate();
                // The loader gets the record's totalScore only after the timer has been activated.
                levelLoader.SubmitResult(chapterName, levelName, record.totalScore);
            }
        }
        
        /// <summary>
        /// Shared helper for the store-phase-then-transition pattern; StartLevel and
        /// ContinueAfterResult use it to reach TeamSetup and Results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void QueueScreen(GameStates.GamePhase openWindow)
        {
            // The stored phase is what EnterNextPhase switches to once the scene change finishes.
            NextPhase = openWindow;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        /// <summary>
        /// Reads Language.xml from the working directory, finds the Languages element whose Name
        /// equals the root's Current attribute, applies its font links, then loads the language
        /// file and font textures.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLocalizationXml()
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(176))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without fetching external resources.
                doc.XmlResolver = null;
                doc.Load("Language.xml");
                XmlNode root = doc.SelectSingleNode("Root");
                XmlNodeList dsList = doc.SelectNodes("/Root/Languages");
                string curLanguage = root.Attributes["Current"].Value;
                // These defaults are used when no Languages element matches the current language.
                string fonttexturename = "front";
                string languageend = "/Localization/Language/LanguageC1.lan";
                foreach (XmlNode ds in dsList)
                {
                    string curname = ds.Attributes["Name"].Value;
                    if (curname == curLanguage)
                    {
                        fonttexturename = ds.Attributes["FontTexture"].Value;
                        languageend = ds.Attributes["Path"].Value;
                        XmlNodeList dsLink = ds.SelectNodes("ALink");
                        foreach (XmlNode linkNode in dsLink)
                        {

                            // An ALink can carry Link (with Texture) to change a font, Remove to
                            // drop one, both, or neither; each attribute is checked independently,
                            // change first.
                            if (linkNode.Attributes["Link"] != null)
                            {
                                string sourcePath = linkNode.Attributes["Link"].Value;
                                string sourceFontTextureName = linkNode.Attributes["Texture"].Value;
                                AppHost.GameContext.GetInstance().GetInterfaceManager().FontManager.ChangeFont(sourcePath, sourceFontTextureName);
                            }
                            if (linkNode.Attributes["Remove"] != null)
                            {
                                string ChapterID = linkNode.Attributes["Remove"].Value;
                                AppHost.GameContext.GetInstance().GetInterfaceManager().FontManager.RemoveFont(ChapterID);
                            }
                        }
                    }
                }
                // Runs after all font changes, followed by the tips with the chosen font texture;
                // LoadTexture comes last, once the font set is final.
                GUIEngine.Localization.Instance.LoadLanguage(languageend); //加载新的语言数据
                sceneLighting.LoadLanguageTips(fonttexturename);
                AppHost.GameContext.GetInstance().GetInterfaceManager().FontManager.LoadTexture();
            }
        }

        /// <summary>
        /// Creates the UI sound hook, an optional back buffer, the cached callback delegates, the
        /// first set of screens and the phase-to-handler map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeUI()
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(180))
            {

            }
            else
            {
                uiSound = new UISound();
                playSoundCallback = new GUIEngine.Control.OnPlaySound(uiSound.PlaySound);
                // Half the height left over after a full-width 16:9 area, in integer math.
                // Example: 1024x768 gives 1024*9/16 = 576, (768 - 576) / 2 = 96, so a back buffer
                // is made; 1920x1080 gives 0, so none is.
                score = (AppHost.GameContext.GetInstance().GetDeviceManager().RenderTargetManager.BackBufferHeight - AppHost.GameContext.GetInstance().GetDeviceManager().RenderTargetManager.BackBufferWidth * 9 / 16) / 2;
                if (score > 10)//兼容16:9
                {
                    backBuffer = new RenderTarget2D(AppHost.GameContext.GetInstance().GetDeviceManager().GraphicsDevice, AppHost.GameContext.GetInstance().GetDeviceManager().RenderTargetManager.BackBufferWidth, AppHost.GameContext.GetInstance().GetDeviceManager().RenderTargetManager.BackBufferHeight, false, SurfaceFormat.Color, DepthFormat.None);
                }
                // Each delegate is created once and stored, so every ChangeScene or GUI call
                // passes the same instance.
                prepareCallback = new Callbacks.ActionHandler(OnPrepareFinished);
                enterNextPhaseCallback = new Callbacks.ActionHandler(EnterNextPhase);
                beginPendingLevelCallback = new Callbacks.ActionHandler(BeginPendingLevel);
                exitToMenuCallback = new Callbacks.ActionHandler(HandleExitToMenu);
                startStoryCallback = new Callbacks.ActionHandler(StartStoryAfterTutorialChoice);
                fadeInCallback = new Callbacks.ActionHandler(PlayIntroEffect);
                openLobbyCallback = new Callbacks.ActionHandler(OpenLobbyScene);
                onConfirm = new GUIEngine.Control.OnEvent(OnConfirmClicked);
                onCancel = new GUIEngine.Control.OnEvent(OnCancelClicked);
                menuPlayer = new Callbacks.ActionHandler(HandleMenu);
                victoryPlayer = new Callbacks.ActionHandler(HandleVictory);
                exitHandler = new GUIEngine.Control.OnEvent(OnLevelLost);
                confirmHandler = new GUIEngine.Control.OnEvent(FinishLevel);
                restartLevelHandler = new GUIEngine.Control.OnEvent(RestartLevel);
                effectPlayer = new Callbacks.ActionHandler(HandleEffect);
                continueAfterResultCallback = new Callbacks.ActionHandler(ContinueAfterResult);
                // Back on the world map, the story's progress is read again (as OnReturnToWorldMap does).
                loadStoryProgressCallback = new Callbacks.ActionHandler(LoadStoryProgress);
                introSlideShow = new IntroSlides.AchievementTracker(this);
                playerStatusScreen = new PlayerStatus.PlayerState(this);
                animationPlayer = new SceneFades.AnimationClip(this);
                questState = new QuestLog.QuestState(this);
                TeamSetupPanel = new TeamSetupScreen.AudioMixer(this);
                ambientTrack = new LobbyPanel.AmbientSound(this);

                // Dictionary.Add throws on a duplicate key, so each of these five phases can have
                // only one handler.
                eventHandlers = new Dictionary<GameStates.GamePhase, GUIEngine.Control.OnEvent>();
 
                eventHandlers.Add(GameStates.GamePhase.Retry, new GUIEngine.Control.OnEvent(RetryLevel));
                eventHandlers.Add(GameStates.GamePhase.MainMenu, new GUIEngine.Control.OnEvent(GoToMainMenu));
                eventHandlers.Add(GameStates.GamePhase.Options, new GUIEngine.Control.OnEvent(OpenOptions));
                eventHandlers.Add(GameStates.GamePhase.Results, new GUIEngine.Control.OnEvent(OpenResults));
                eventHandlers.Add(GameStates.GamePhase.Reset, new GUIEngine.Control.OnEvent(ResetGameState));

            }
        }

        /// <summary>
        /// Builds the message dialogs, the result timers, the level loader and the remaining
        /// screens, then marks the game ready.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeServices()
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(184))
            {

            }
            else
            {
                // Versus and arcade get separate dialog objects, each built from its own three XML
                // files.
                messageDialog = new MessageBoxes.LocalizedText(this, "ArmyListVS.xml", "ArmyDataVs.xml", "battale.xml");
                arcadeMessageDialog = new MessageBoxes.LocalizedText(this, "ArmyList.xml", "ArmyData.xml", "arcademode.xml");
                // Six FadeTimer fields are built in all: bounce here, then slide, pulse, blink,
                // shake and versus below; bounce, shake and versus pass an empty second string.
                bounceTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7224), "", FeatureSwitches.FeatureFlags.GetString(7248));

                UnlockedAchievements = new ControllerOverlay(this);
                cameraController = new Notices.CameraRig(this);
                loadingScreen = new LoadingProgress.EnemyWave(this);

                if (AppHost.GameContext.GetInstance().IsHandheld())
                {
                    videoMenu = new VideoMenuScreen(this);
                }
                // The level loader is attached to the arena once InitializeGame has created it.
                levelLoader = new LevelCatalog.Camera(this);
                flowController = new MatchFlow.FlowController(this);
                achievementListScreen = new AchievementListing.AchievementList(this);
                LanguageScreen = new LanguageSelect.LeaderboardClient(this);
                shopScreen = new StoreScreen.AchievementSync(this);
                standardCutscenePlayer = new CutscenePlayback.DialogBox(this);
                scriptedCutscenePlayer = new ScriptedCutscenes.MusicTrack(this);
                challengeTracker = new Challenges.ChallengeTracker(this);
                cutsceneTrack = new CutsceneQueue.CutsceneTrack(this);
                achievementTracker = new LevelEndPanels.CameraRig(this);
                ControllerSetup = new ControllerSetupScreen.ControllerConfig(this);
                storyShopPanel = new StoryShop.ShopPanel(this);
                LeaderboardClient = new ProfileScreen.ProfileLoader(this);
                ClickHandler = new Leaderboards.ButtonHandler(this);
                inputBindings = new InputBinding.InputMapper(this);
                controllerMapper = new ControllerMapping.ControllerMapper(this);
                statsTracker = new Statistics.StatsCounter(this);
                achievementsMenu = new AchievementsPage.BannerNotifier(this);
                dailyRewardsPanel = new DailyRewardsScreen.DailyRewards(this);
                matchmakingScreen = new Matchmaking.MatchmakingService(this);
                slideTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7266), FeatureSwitches.FeatureFlags.GetString(7296), FeatureSwitches.FeatureFlags.GetString(7320));
                pulseTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7346), FeatureSwitches.FeatureFlags.GetString(7390), FeatureSwitches.FeatureFlags.GetString(7430));
                blinkTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7472), FeatureSwitches.FeatureFlags.GetString(7512), FeatureSwitches.FeatureFlags.GetString(7544));
                shakeTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7578), "", FeatureSwitches.FeatureFlags.GetString(7624));
                versusTimer = new ModeResults.FadeTimer(this, FeatureSwitches.FeatureFlags.GetString(7664), "", FeatureSwitches.FeatureFlags.GetString(7706));
                // It depends on achievementListScreen, so it has to be created after achievementListScreen above.
                closeAchievementListCallback = new Callbacks.ActionHandler(achievementListScreen.OnClosed);
                // Set last, after every object in this branch exists.
                IsReady = true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EmptyHandler()
        {
        }
        /// <summary>
        /// Lists the files directly in BasePath/Image/IMG/&lt;flag string&gt;/path and requests
        /// each texture from the interface manager by its bare file name, ignoring the return
        /// value. Directory.GetFiles throws if the folder does not exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreloadTextures(string path)
        {
            string[] filesArray = Directory.GetFiles(string.Format("{0}/Image/IMG/{1}/{2}", GlobalSettings.BasePath, FeatureSwitches.FeatureFlags.GetString(7768), path), "*", SearchOption.TopDirectoryOnly);
            foreach (string file in filesArray)
            {
                FileInfo fileinfo = new FileInfo(file);
                AppHost.GameContext.GetInstance().GetInterfaceManager().GetTexture(fileinfo.Name);
            }
        }



        /// <summary>
        /// Target of enterNextPhaseCallback: switches to whatever phase was stored before the
        /// transition started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterNextPhase(object obj)
        {
            ChangeState(NextPhase);
        }

        /// <summary>
        /// Public form of EnterNextPhase with the same effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyNextPhase(object obj)
        {
            ChangeState(NextPhase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnIdle()
        {
        }

        /// <summary>
        /// The state changes first; player mode is then turned off and the achievement list reset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitToMenu(object obj)
        {
            ChangeState(NextPhase);
            ApplyPlayerMode(false);
            achievementListScreen.Reset();
        }

        /// <summary>
        /// Hides the achievement list and makes slideTimer the result timer before the campaign
        /// transition, so a later RecordLevelClear that does not reassign fadeOutTimer uses it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCampaignSelected(GUIEngine.Control control, object arg1, int isDoubleClick)
        {
            achievementListScreen.SetVisible(false);
            NextPhase = GameStates.GamePhase.Campaign;
            fadeOutTimer = slideTimer;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }

        /// <summary>
        /// True only for mode 0, CoopCampaign or Vs, and only when startState is neither Restart
        /// nor 0; every other combination returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRunningLevel()
        {
            if (gameMode == 0 || gameMode == GameMode.CoopCampaign || gameMode == GameMode.Vs)
            {
                if (startState != GameStartState.Restart && startState != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the GUI event signature so it can be attached to a control; it only clears the
        /// lock flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnlockCamera(GUIEngine.Control control, object arg1, int isDoubleClick)
        {
            isCameraLocked = false;
        }
    }
}
