/*
 * Moves the game between phases in this part of MainGame: UI event handlers that take a control,
 * an object and an int set NextPhase or queue a screen, then start a transition on animationPlayer
 * whose completion handler enters the new phase. Most calls pass 0.25, 0.25, false and a zero
 * vector to ChangeScene. StartMatch detours through a Loading phase while effectThread is alive,
 * and UpdateLoading polls that thread and later re-dispatches the match start stored in
 * pendingMatchPhase. The level-ending handlers end the arena's current level first, then pick Hub,
 * Results or LevelSelect from save support and game mode.
 */
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;
using HurricaneX;
using System;
using GUIEngine;
using HurricaneX.UI;
using System.Threading;

namespace Gameplay
{
    internal partial class MainGame : Microsoft.Xna.Framework.Game, IGameShop
    {
        public void StartMatch(Control a, object b, int c)
        {
            // While effectThread still runs, StartMatch switches to the Loading phase instead of
            // going straight in; UpdateLoading calls StartMatch again once that thread ends, which
            // then registers the click handler and plays the scene change.
            if (effectThread != null && effectThread.IsAlive == true)
            {
                // BeginLoading stores Match in pendingMatchPhase, which is the case in
                // UpdateLoading's switch that routes back into this method.
                BeginLoading(GameStates.GamePhase.Match);
                return;
            }
            // This line is reached only when the effect thread is null or finished, so a deferred
            // start registers the click handler once, on its second pass.
            flowController.Register(new Control.OnEvent(ClickHandler.OnClick), false);
            NextPhase = GameStates.GamePhase.Match;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }

        private void RetryLevel(Control a, object b, int c)
        {
            // The flow controller is closed before the dialog state scene is played, and
            // NextPhase is left as it was.
            flowController.Close();
            // Unlike GoToPhase, this passes closeAchievementListCallback instead of
            // enterNextPhaseCallback as the transition's handler.
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, closeAchievementListCallback, null);
        }

        /// <summary>
        /// Shared body of OpenResults, GoToMainMenu and OpenOptions; a, b and c are only passed
        /// through so the wrappers keep the event handler shape.
        /// </summary>
        private void GoToPhase(Control a, object b, int c, GameStates.GamePhase d)
        {
            flowController.Close();
            // NextPhase is assigned before ChangeScene is called, so it is already in place when
            // the transition's handler runs.
            NextPhase = d;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }

        private void OpenResults(Control a, object b, int c)
        {
            GoToPhase(a, b, c, GameStates.GamePhase.Results);
        }

        private void GoToMainMenu(Control a, object b, int c)
        {
            GoToPhase(a, b, c, GameStates.GamePhase.MainMenu);
        }

        private void OpenOptions(Control a, object b, int c)
        {
            GoToPhase(a, b, c, GameStates.GamePhase.Options);
        }

        /// <summary>
        /// Resets the flow controller, players and menus in that order and starts no transition, so
        /// the current phase stays as it is.
        /// </summary>
        private void ResetGameState(Control a, object b, int c)
        {
            flowController.Reset(true);
            ResetPlayers(null);
            ResetMenus(null);
        }

        /// <summary>
        /// Win/lose music stops on both paths; from MainMenu a translated message looked up by
        /// number is shown with confirmHandler, and from any other phase the level is finished.
        /// </summary>
        public void OnQuitRequested(Control a, object b, int c)
        {
            uiSound.UIStopWinLoseMusic();
            if (currentPhase == GameStates.GamePhase.MainMenu)
            {
                messageDialog.ShowMessage(Language.Translate(FeatureSwitches.FeatureFlags.GetString(7962)), false, confirmHandler, null, null, 0);
                return;
            }
            FinishLevel(a, b, c);
        }

        /// <summary>
        /// Example: in Vs mode the next phase is LevelSelect; every other mode goes to Results,
        /// both through the same 0.25/0.25 transition.
        /// </summary>
        public void FinishLevel(Control a, object b, int c)
        {
            uiSound.UIStopMusic(2f);
            arena.EndCurrentLevel(true);
            if (GetGameMode() == GameMode.Vs)
            {
                NextPhase = GameStates.GamePhase.LevelSelect;
            }
            else
            {
                NextPhase = GameStates.GamePhase.Results;
            }
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }

        /// <summary>
        /// Back has three outcomes: from LevelSelect it calls exitHandler with -1, from MainMenu it
        /// shows a dialog whose handler is OnLevelCompleted, and from any other phase it is treated
        /// as losing the level.
        /// </summary>
        internal void OnBackPressed(Control a, object b, int c)
        {
            if (currentPhase == GameStates.GamePhase.LevelSelect)
            {
                exitHandler(null, null, -1);
                return;
            }
            if (currentPhase == GameStates.GamePhase.MainMenu)
            {
                messageDialog.ShowMessage(Language.Translate(FeatureSwitches.FeatureFlags.GetString(7988)), false, new Control.OnEvent(OnLevelCompleted), null, null, 0);
                return;
            }
            OnLevelLost(a, b, c);
        }

        public void OnRestartRequested(Control a, object b, int c)
        {
            RestartLevel(a, b, c);
        }

        /// <summary>
        /// With saving enabled, progress is copied and the Hub screen is queued directly with no
        /// ChangeScene. Example: with saving off in Vs mode, NextPhase becomes Hub and
        /// enterNextPhaseCallback runs after the transition.
        /// </summary>
        public void OnLevelCompleted(Control a, object b, int c)
        {
            GetUiSound().UIStopWinLoseMusic();
            arena.EndCurrentLevel(true);
            if (AppHost.GameContext.GetCurrent().IsSaveEnabled())
            {
                CopyProgressToSave();
                QueueScreen(GameStates.GamePhase.Hub);
            }
            else
            {
                // Without saving, Vs games return to the Hub through the player state, and every
                // other mode opens the pause menu state with NextPhase unchanged.
                if (gameMode == GameMode.Vs)
                {
                    NextPhase = GameStates.GamePhase.Hub;
                    ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
                }
                else
                {
                    ChangeScene(0.25f, 0.25f, false, Vector3.Zero, openLobbyCallback, null);
                }
            }
        }

        /// <summary>
        /// Differs from OnLevelCompleted in the save branch, where it sets NextPhase to Hub and
        /// plays a transition instead of queuing the screen. It also leaves the win/lose music
        /// alone.
        /// </summary>
        public void OnLevelLost(Control a, object b, int c)
        {
            arena.EndCurrentLevel(true);
            if (AppHost.GameContext.GetCurrent().IsSaveEnabled())
            {
                NextPhase = GameStates.GamePhase.Hub;
                CopyProgressToSave();
                ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
            }
            else
            {
                if (gameMode == GameMode.Vs)
                {
                    NextPhase = GameStates.GamePhase.Hub;
                    ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
                }
                else
                {
                    ChangeScene(0.25f, 0.25f, false, Vector3.Zero, openLobbyCallback, null);
                }
            }
        }

        private void PlayIntroEffect(object a)
        {
            // A 0.25 fade-in with a 0.15 offset on the x axis only.
            PlayFadeIn(0.25f, true, new Vector3(0.15f, 0f, 0f));
        }

        private void OpenLobbyScene(object a)
        {
            QueueTransition(fadeInCallback, GameStates.GamePhase.Hub);
        }

        /// <summary>
        /// Despite the name, this ends the level and routes to LevelSelect rather than reloading
        /// the same level.
        /// </summary>
        public void RestartLevel(Control a, object b, int c)
        {
            arena.EndCurrentLevel(true);
            NextPhase = GameStates.GamePhase.LevelSelect;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        public void ReturnToMenu()
        {
            // skipProgressCopy is set before the transition is queued, so the flag is already set
            // when exitToMenuCallback is handed over.
            skipProgressCopy = true;
            QueueTransition(exitToMenuCallback, GameStates.GamePhase.Hub);
        }

        /// <summary>
        /// Forwards every argument unchanged to animationPlayer.Transition with null as the final
        /// handler. ChangeSceneWithOverlay makes the same call with that handler supplied.
        /// </summary>
        public void ChangeScene(float a, float b, bool c, Vector3 d, Callbacks.ActionHandler e, object i)
        {
            animationPlayer.Transition(a, b, c, d, e, i, null);
        }

        public void ChangeSceneWithOverlay(float a, float b, bool c, Vector3 d, Callbacks.ActionHandler e, object i, Callbacks.ActionHandler l)
        {
            animationPlayer.Transition(a, b, c, d, e, i, l);
        }

        /// <summary>
        /// This and the next two methods are direct pass-throughs to animationPlayer with no state
        /// of their own.
        /// </summary>
        public void PlayTransition(float a, bool b, Vector3 c, Callbacks.ActionHandler d, object e)
        {
            animationPlayer.PlayTransition(a, b, c, d, e);
        }

        public void PlayFadeIn(float a, bool b, Vector3 c)
        {
            animationPlayer.FadeIn(a, b, c);
        }

        public void PlayExitTransition(float a, bool b, Vector3 c, Callbacks.ActionHandler d, object e)
        {
            animationPlayer.PlayExit(a, b, c, d, e);
        }
        private void BeginLoading(GameStates.GamePhase a)
        {
            // NextPhase is set to Loading before the loading screen is queued and shown.
            NextPhase = GameStates.GamePhase.Loading;
            QueueScreen(GameStates.GamePhase.Loading);
            loadingScreen.Show(HurricaneX.Strings.MSG_LoaingChapter_Prepare, string.Empty, string.Empty);
            // UpdateLoading reads this value to decide which match start to call once the effect
            // thread is done.
            pendingMatchPhase = a;
        }
        private void UpdateLoading(float a)
        {
            // UpdateLoading does nothing unless feature flag 216 is enabled, so with it off the
            // Loading phase never dispatches the pending match.
            if (FeatureSwitches.FeatureFlags.IsEnabled(216))
            {
                // This test is the exact complement of StartMatch's guard, so the re-dispatched
                // StartMatch goes straight in instead of looping back into BeginLoading.
                if (effectThread == null || effectThread.IsAlive == false)
                {
                    switch (pendingMatchPhase)
                    {
                        case GameStates.GamePhase.Story:
                            StartStoryMatch(null, null, 0);
                            break;
                        case GameStates.GamePhase.Survival:
                            StartSurvivalMatch(null, null, 0);
                            break;
                        case GameStates.GamePhase.Challenge:
                            StartChallengeMatch(null, null, 0);
                            break;
                        case GameStates.GamePhase.Match:
                            StartMatch(null, null, 0);
                            break;
                        case GameStates.GamePhase.Custom:
                            StartCustomMatch(null, null, 0);
                            break;
                        // Only the five match phases are valid targets; any other value in
                        // pendingMatchPhase reaches here and throws.
                        default:
                            throw new Exception(FeatureSwitches.FeatureFlags.GetString(8032));
                    }
                }
                else
                {
                    // Blocks the calling thread for 10 ms on each update while the effect thread
                    // is still alive.
                    Thread.Sleep(10);
                }
            }
        }
        private void UpdateLoadingProgress(float a)
        {
            // Reads the loading screen's progress for the value a and writes it straight back for
            // the same a.
            float num = loadingScreen.GetProgress(a);
            loadingScreen.SetProgress(a, num);
        }
    }
}
