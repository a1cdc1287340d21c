using System.Linq;
using AppHost;
using com.talrerex.HurricaneXOL.Protocols;
using GUIEngine;
using HurricaneX.UI;
using Microsoft.Xna.Framework;

namespace Gameplay
{
    /// <summary>
    /// The members the game's flow calls that the other parts do not declare: the callbacks of
    /// scene changes and menus, the level starts, the sounds, texts and messages; a member called
    /// under several names is written once.
    /// </summary>
    internal partial class MainGame
    {
        /// <summary>
        /// The texts of the current language.
        /// </summary>
        public Localization Language
        {
            get { return Localization.Instance; }
        }

        /// <summary>
        /// The handler InitializeUI registered for a phase (Retry, MainMenu, Options, Results,
        /// Reset).
        /// </summary>
        public Control.OnEvent GetPhaseHandler(GameStates.GamePhase phase)
        {
            return this.eventHandlers[phase];
        }

        public UISound GetUiSound()
        {
            return this.uiSound;
        }

        public UISound GetSound()
        {
            return this.uiSound;
        }

        public UISound GetMenuSounds()
        {
            return this.uiSound;
        }

        /// <summary>
        /// The arena, also asked for its settings.
        /// </summary>
        public IGameArena GetArena()
        {
            return this.arena;
        }

        public IGameArena GetSettings()
        {
            return this.arena;
        }

        /// <summary>
        /// Whether the arena is paused.
        /// </summary>
        public bool IsArenaPaused()
        {
            return this.arena.IsPaused;
        }

        /// <summary>
        /// The level's cutscenes: the current level's record.
        /// </summary>
        public LevelCatalog.Camera.CameraMode GetCurrentLevelInfo()
        {
            return this.levelLoader.GetCurrentLevel();
        }

        /// <summary>
        /// Shows a game message in the notice box for two seconds.
        /// </summary>
        public void ShowMessage(string text)
        {
            this.cameraController.Show(GameConstant.INFOLEVEL_GAMEMESSAGE, text, null, null, 2f);
        }

        /// <summary>
        /// Shows or takes away the loading screen.
        /// </summary>
        public void SetLoading(bool loading)
        {
            if (loading)
            {
                this.loadingScreen.Show(HurricaneX.Strings.MSG_LoaingChapter_Prepare, string.Empty, string.Empty);
            }
            else
            {
                this.loadingScreen.Stop();
            }
        }

        /// <summary>
        /// Whether the cutscene playing is the scripted one, which keeps the music as it is when
        /// it stops.
        /// </summary>
        public bool IsScript()
        {
            return this.isScriptedCutscene;
        }

        /// <summary>
        /// A cutscene has ended: its player goes away and its callback runs.
        /// </summary>
        public void ResumeMode()
        {
            this.standardCutscenePlayer.Deactivate();
            this.scriptedCutscenePlayer.Deactivate();
            this.InvokeCutsceneEndCallback();
        }

        /// <summary>
        /// The ending follows: the win music stops.
        /// </summary>
        private void StopWinLoseMusic()
        {
            this.uiSound.UIStopWinLoseMusic();
        }

        /// <summary>
        /// The system menu: the main menu.
        /// </summary>
        public void ShowSystemMasterMenu(object state)
        {
            this.OnBackToMainMenu(null, null, 0);
        }

        private void HandleMenu(object state)
        {
            this.ShowSystemMasterMenu(state);
        }

        private void StartSelectedLevel(object state)
        {
            this.OnLevelSelected(state);
        }

        private void OnPrepareFinished(object state)
        {
            this.OnLevelSelected(state);
        }

        /// <summary>
        /// The pending level (by name and file) loads.
        /// </summary>
        private void BeginPendingLevel(object state)
        {
            this.BeginLevel(this.levelLoader.GetPendingName(), this.levelLoader.GetPendingFile(), this.difficulty);
        }

        private void HandleExitToMenu(object state)
        {
            this.ExitToMenu(state);
        }

        /// <summary>
        /// After the tutorial choice, the story starts: its world map, unless the story queues
        /// Prepare or starts a level (their scene change takes the map's place).
        /// </summary>
        private void StartStoryAfterTutorialChoice(object state)
        {
            this.QueueScreen(GameStates.GamePhase.WorldMap);
            this.StartStoryMode(state);
        }

        private void HandleVictory(object state)
        {
            this.OnLevelWon();
        }

        /// <summary>
        /// After the level start's transition, the pending level loads.
        /// </summary>
        private void HandleEffect(object state)
        {
            this.LoadPendingLevel(state);
        }

        private void ResetPlayers(object state)
        {
            this.arena.InitPlayerData();
        }

        private void ResetMenus(object state)
        {
            this.ResetSessions();
        }

        /// <summary>
        /// The load callback gets the level's name (or file).
        /// </summary>
        private void LoadLevelByName(string name, Callbacks.ActionHandler onLoad)
        {
            onLoad(name);
        }

        private void LoadLevelFromFile(string file, Callbacks.ActionHandler onLoad)
        {
            this.LoadLevelByName(file, onLoad);
        }

        /// <summary>
        /// The chosen play phase (chosenPlayPhase) opens.
        /// </summary>
        private void OpenChosenPlayPhase(Control sender, object data, int value)
        {
            this.QueueScreen(this.chosenPlayPhase);
        }

        private void OnConfirmClicked(Control sender, object data, int value)
        {
            this.uiSound.PlaySound(sender, GameConstant.UISoundConfirm, value);
        }

        private void OnCancelClicked(Control sender, object data, int value)
        {
            this.uiSound.PlaySound(sender, GameConstant.UISoundBack, value);
        }

        /// <summary>
        /// The win's result is confirmed: the level's end goes on (the save, then what follows).
        /// </summary>
        private void OnResultConfirmed(Control sender, object data, int value)
        {
            this.OnLevelEndTransition(null);
        }

        /// <summary>
        /// The achievements page's Reset asks first; confirmed, the marks are cleared and shown.
        /// </summary>
        public void OnResetAchievements(Control sender, object data, int value)
        {
            this.messageDialog.ShowMessage(this.Language.Translate("Reset achievements"), false, (c, d, v) => { this.OnConfirmReset(true); this.achievementsMenu.Begin(true); }, null, null, 0);
        }

        private void StartStoryMatch(Control sender, object data, int value)
        {
            this.StartStoryAfterTutorialChoice(null);
        }

        /// <summary>
        /// A challenge: the story's levels played for score.
        /// </summary>
        private void StartChallengeMatch(Control sender, object data, int value)
        {
            this.StartStoryAfterTutorialChoice(null);
            this.gameMode = GameMode.Challenge;
        }

        /// <summary>
        /// Survival: the co-op campaign's world map.
        /// </summary>
        private void StartSurvivalMatch(Control sender, object data, int value)
        {
            this.StartCoopMode();
            this.QueueScreen(GameStates.GamePhase.WorldMap);
        }

        /// <summary>
        /// A custom match: a versus level chosen from all, listed by name.
        /// </summary>
        private void StartCustomMatch(Control sender, object data, int value)
        {
            this.StartVersusMode();
            this.phaseScreens[GameStates.GamePhase.LevelSelect].SetFiles(this.levelLoader.GetScrolls().SelectMany(scroll => scroll.Levels).Select(level => level.Name).ToArray());
            this.QueueScreen(GameStates.GamePhase.LevelSelect);
        }

        /// <summary>
        /// The level select's item (named by its level) starts that level.
        /// </summary>
        private void OnVersusLevelChosen(Control sender, object data, int value)
        {
            this.TryStartLevel(((TextMenu)sender).GetLabel(value).Name);
        }

        /// <summary>
        /// New game (the main menu's fourth item, GameStartState.NewGame) starts over on the
        /// story's catalog, whose world map follows.
        /// </summary>
        private void OnNewGameItem(Control sender, object data, int value)
        {
            this.levelLoader.LoadCatalog(FeatureSwitches.FeatureFlags.GetString(7844));
            this.OnNewGame(sender, data, value);
        }

        /// <summary>
        /// The ending leads to the credits.
        /// </summary>
        private void OnEndingConfirmed(Control sender, object data, int value)
        {
            this.StartCredits();
        }

        /// <summary>
        /// Load game lists the saves found.
        /// </summary>
        private void OnLoadGameItem(Control sender, object data, int value)
        {
            this.OpenLoadGameMenu();
        }

        /// <summary>
        /// A save chosen (its item is named by its file) is read as the boot reads one, and its
        /// progress goes on on the world map.
        /// </summary>
        private void OnSaveChosen(Control sender, object data, int value)
        {
            GameContext.GetInstance().LoadSaveFile(((TextMenu)sender).GetLabel(value).Name);
            this.StartSurvivalMatch(sender, data, value);
        }

        /// <summary>
        /// Prepare is confirmed: the selected level loads, as after a result.
        /// </summary>
        private void OnPrepareConfirmed(Control sender, object data, int value)
        {
            this.startState = GameStartState.Normal;
            this.ChangeScene(0.3f, 0.3f, false, Vector3.Zero, this.prepareCallback, this.levelLoader.GetCurrentEntry().Name);
        }

        /// <summary>
        /// The infinite mode: the story's levels as challenges, all open when asked.
        /// </summary>
        private void OpenInfiniteMode(bool unlockAll)
        {
            this.gameMode = GameMode.Challenge;
            this.fadeOutTimer = this.pulseTimer;
            this.levelLoader.LoadCatalog(FeatureSwitches.FeatureFlags.GetString(7844));
            this.LoadStoryProgress(null);
            if (unlockAll)
            {
                this.levelLoader.UnlockAll();
            }
        }

        /// <summary>
        /// The save-and-return notice is over: the phase before it comes back.
        /// </summary>
        private void OnSaveComplete()
        {
            this.ReapplyStage();
        }

        /// <summary>
        /// The fade of a fade transition goes back in.
        /// </summary>
        private void ResumeFade()
        {
            this.PlayFadeIn(0.25f, false, Vector3.Zero);
        }

        /// <summary>
        /// Energy is granted when the player can buy medicine.
        /// </summary>
        private bool IsEnergyGranted()
        {
            return this.arena.IsCanBuyMedicine;
        }

        /// <summary>
        /// The player's gold (kept in the save) and the shop panel showing it.
        /// </summary>
        private void SetPlayerGold(int gold)
        {
            GameContext.GetInstance().GameSaveData.storyRecrod.gold = gold;
            this.storyShopPanel.Refresh();
        }
    }
}
