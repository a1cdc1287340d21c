/*
 * Handles the game's screen and mode changes: intro slides, main menu, load-game list, new game,
 * tutorial choice, story, versus and co-op setup, achievements and quit. Most handlers set
 * NextPhase and then call ChangeScene with enterNextPhaseCallback, so NextPhase has to be assigned
 * before that call. The mode starters load a level catalog into levelLoader, build its index, and
 * restore progress from GameSaveData.storyRecrod through LoadStoryProgress. They then pick a saved
 * scroll and level only after checking its indices against the catalog. State shared across these
 * methods includes selectedIndex, NextPhase, gameMode, startState, fadeOutTimer and levelLoader,
 * and several paths depend on FeatureSwitches.FeatureFlags.IsSet checks.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using com.talrerex.HurricaneXOL.Protocols;
using Constants = Engine.Common.Constants;
using Base = Engine.Base;
using com.talrerex.HurricaneXOL.Engine;

using hurricane_boot;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Win32;
using LevelEditor;
using System.Security.Cryptography;
using com.talrerex.HurricaneXOL.Entity;

using GamePhase = Gameplay.GameStates.GamePhase;
using LevelData = LevelCatalog;
using Engine.Common;

namespace Gameplay
{
    partial class MainGame : Microsoft.Xna.Framework.Game, IGameShop
    {
        /// <summary>
        /// Steps selectedIndex through commandLineArgs, treating each entry as a slide. Once the
        /// index reaches Length, it goes to the main menu and starts music 10, but only if
        /// IsSettingsReady. Otherwise it returns with the index past the end, so every later call
        /// lands in this branch and checks again. Example: with 2 entries and selectedIndex at 1,
        /// the increment gives 2, and 2 &gt;= 2 picks the menu branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowNextSlide()
        {
            selectedIndex++;
            if (selectedIndex >= commandLineArgs.Length)
            {
                if (!IsSettingsReady())
                {
                    return;
                }
                NextPhase = GamePhase.MainMenu;
                ChangeScene(1, 1, false, Vector3.Zero, enterNextPhaseCallback, null);
                uiSound.UIPlayMusic(10);
            }
            else
            {
                ChangeScene(1, 1, false, Vector3.Zero, (object state) =>
                {
                    // The lambda reads the selectedIndex field when it runs, not the value it had
                    // when ChangeScene was called.
                    introSlideShow.ShowSlide(commandLineArgs[selectedIndex]);
                }, null);
                // In this branch NextPhase is set after ChangeScene, and the slide is shown by the
                // lambda rather than by enterNextPhaseCallback.
                NextPhase = GamePhase.Intro;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateMenuFeatures()
        {
            // Passes the arena's three availability checks to the menu in the order moves,
            // customization, army.
            mainMenu.SetFeatures(arena.IsMovesAvailable(), arena.IsCustomizationAvailable(), arena.IsMyArmyAvailable());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PauseArenaIfPlaying()
        {
            // Outside the InGame phase this does nothing.
            if (currentPhase == GamePhase.InGame)
            {
                arena.PauseArena();
            }
        }
        /// <summary>
        /// While in game, it resumes both the gameplay context and the arena's pause state; in any
        /// other phase only the menu context is resumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResumeFromOverlay()
        {
            if (currentPhase == GamePhase.InGame)
            {
                AppHost.GameContext.GetInstance().ResumeGameplay();
                arena.ResumeFromPause();
            }
            else
            {
                AppHost.GameContext.GetInstance().ResumeMenu();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenLoadGameMenu()
        {
            achievementListScreen.Close();
            // Lists matching files directly under a folder below FileSystem.BaseRoot, without
            // recursing. The folder and search pattern both come from FeatureFlags strings.
            // Directory.GetFiles throws if that folder does not exist.
            string[] files = System.IO.Directory.GetFiles(FileSystem.BaseRoot + FeatureSwitches.FeatureFlags.GetString(7818), FeatureSwitches.FeatureFlags.GetString(7830), System.IO.SearchOption.TopDirectoryOnly);
            loadGameMenu.SetFiles(files);
            NextPhase = GamePhase.LoadGame;
            ChangeScene(0.25f, 0.5f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnFadeIn(object state)
        {
            // The state argument is ignored; it only has the signature of a scene callback.
            PlayFadeIn(0.2f, true, Vector3.Zero);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReturnToWorldMap(object state)
        {
            achievementListScreen.Close();
            // Uses the stored loadStoryProgressCallback, whereas OnReturnToWorldMap wraps
            // LoadStoryProgress in a new handler and leaves the achievement screen alone.
            QueueFadeTransition(loadStoryProgressCallback, GamePhase.WorldMap);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseGraphics(bool refreshMenu, GUIEngine.TextMenu menu)
        {
            // Stops all audio, resets the render target to null, resets unlocked achievements and
            // forces a garbage collection. Only after all that does it optionally re-enable the
            // menu.
            AppHost.GameContext.GetInstance().GetAudio().StopAll();
            AppHost.GameContext.GetInstance().GetGraphics().Renderer.SetTarget(null);
            UnlockedAchievements.Reset();
            GC.Collect();
            if (refreshMenu)
            {
                // Re-enabling passes through SetMenuItemEnabled, so it is subject to that method's
                // flag check.
                SetMenuItemEnabled(menu, "", true);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMenuItemEnabled(GUIEngine.TextMenu menu, string name, bool isEnable)
        {
            // Does nothing unless flag 188 is set.
            if (!FeatureSwitches.FeatureFlags.IsSet(188))
            {
                return;
            }
            // What SetEnable returns decides the scope. For -1 the render mode is applied to every
            // item, for a non-negative index only to that item, and any other negative value
            // changes nothing here.
            int index = menu.SetEnable(name, isEnable);
            if (index == -1)
            {
                for (int i = 0; i < menu.ItemCount; i++)
                {
                    // The background image is taken as child 0 of the label's parent; items whose
                    // child is not an AdvancedImage are skipped.
                    GUIEngine.AdvancedImage back_img = menu.GetLabel(i).Parent.GetChild(0) as GUIEngine.AdvancedImage;
                    if (back_img != null)
                    {
                        // Enabled items render BLACK and disabled ones SRCONLY.
                        back_img.RenderMode = isEnable ? GUIEngine.AdvancedImage.ERenderMode.BLACK : GUIEngine.AdvancedImage.ERenderMode.SRCONLY;
                    }
                }
            }
            else if (index >= 0)
            {
                GUIEngine.AdvancedImage back = menu.GetLabel(index).Parent.GetChild(0) as GUIEngine.AdvancedImage;
                if (back != null)
                {
                    back.RenderMode = isEnable ? GUIEngine.AdvancedImage.ERenderMode.BLACK : GUIEngine.AdvancedImage.ERenderMode.SRCONLY;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBackToMainMenu(GUIEngine.Control sender, object data, int value)
        {
            achievementListScreen.SetOpen(false);
            NextPhase = GamePhase.MainMenu;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Approach(ref float Current, float Dest, float Speed)
        {
            // Moves Current toward Dest by Speed and clamps so it never passes Dest. Example:
            // Current 0.9, Dest 1, Speed 0.25 gives 1.15, which is clamped to 1. If the two are
            // equal, nothing changes.
            if (Dest > Current)
            {
                Current += Speed;
                if (Current > Dest) Current = Dest;
            }
            else if (Dest < Current)
            {
                Current -= Speed;
                if (Current < Dest) Current = Dest;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Lerp(float from, float to, float amount)
        {
            // The amount is not clamped, so values outside 0..1 extrapolate. Example: from 2, to
            // 6, amount 0.25 gives 2*0.75 + 6*0.25 = 3.
            return from * (1 - amount) + to * amount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnNewGame(GUIEngine.Control sender, object data, int value)
        {
            // Returns without effect when flag 192 is set.
            if (FeatureSwitches.FeatureFlags.IsSet(192))
            {
                return;
            }
            // Starts a fresh story run. It clears player data and level progress, recomputes
            // unlocks with no records, selects scroll 0 level 0, sets gold to 0 and resets the
            // scroll. It then creates a new save name at Normal difficulty, resets the save data
            // and reloads achievement records from the reset save.
            arena.InitPlayerData();
            // The menu's int value is cast straight to GameStartState.
            startState = (GameStartState)value;
            levelLoader.ResetProgress();
            levelLoader.ApplyRecords(null, null);
            levelLoader.UpdateUnlocks();
            levelLoader.SelectLevel(0, 0);
            SetPlayerGold(0);
            levelLoader.ResetScroll();
            gameMode = GameMode.Story;
            NextPhase = GamePhase.WorldMap;
            GameSaveData.CurrentSaveName = GameSaveData.GetNewSaveName(GameSaveData.DifficultyLevel.Normal);
            AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            (AppHost.GameContext.GetInstance().AchievmentSystem as Progression.AchievementTracker).LoadRecords(AppHost.GameContext.GetInstance().GameSaveData.archievements);
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTutorialOn(GUIEngine.Control sender, object data, int value)
        {
            // Tutorial on clears every tutorial flag to false; OnTutorialOff sets them all to
            // true.
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialModeOn = true;
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialFlags.SetAllFlag(false);
            uiSound.UIStopMusic(1);
            NextPhase = GamePhase.WorldMap;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, startStoryCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTutorialOff(GUIEngine.Control sender, object data, int value)
        {
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialModeOn = false;
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialFlags.SetAllFlag(true);
            uiSound.UIStopMusic(1);
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, startStoryCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadPendingLevel(object state)
        {
            // A pending file path takes precedence over a pending name. Both load paths switch to
            // Loading first and finish through beginPendingLevelCallback. If neither is set, it
            // goes straight to Prepare without loading.
            if (!String.IsNullOrEmpty(levelLoader.GetPendingFile()))
            {
                ChangeState(GamePhase.Loading);
                LoadLevelFromFile(levelLoader.GetPendingFile(), beginPendingLevelCallback);
            }
            else if (!String.IsNullOrEmpty(levelLoader.GetPendingName()))
            {
                ChangeState(GamePhase.Loading);
                LoadLevelByName(levelLoader.GetPendingName(), beginPendingLevelCallback);
            }
            else
            {
                ChangeState(GamePhase.Prepare);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMenuPortrait(GUIEngine.AdvancedImage image, int index)
        {
            mainMenu.SetPortrait(image);
            mainMenu.SetPortraitIndex(index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnGoToPrepare(object state)
        {
            NextPhase = GamePhase.Prepare;
            ChangeScene(0.25f, 0.5f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLevelSelected(object state)
        {
            // The state must be a string level name, or the cast throws. The same name is used to
            // look up the level file, and the current difficulty is passed along.
            BeginLevel((string)state, levelLoader.GetLevelFile((string)state), difficulty);
        }
        /// <summary>
        /// An empty callback, for scene changes that need nothing done on completion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnIdle(object state)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReturnToWorldMap(object state)
        {
            QueueFadeTransition(new Callbacks.ActionHandler(LoadStoryProgress), GamePhase.WorldMap);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasClearedLevels()
        {
            // Returns true at once if everything is unlocked.
            if (AppHost.GameContext.GetInstance().IsAllUnlocked())
            {
                return true;
            }
            // Counts cleared levels only in unlocked scrolls and returns true at two or more.
            // Example: one unlocked scroll with 3 levels, 1 of them cleared, gives 1 and returns
            // false. Cleared levels in locked scrolls are never counted.
            int num = 0;
            LevelData.Camera.Scroll[] array = levelLoader.GetScrolls();
            for (int i = 0; i < array.Length; i++)
            {
                LevelData.Camera.Scroll scroll = array[i];
                if (!scroll.IsUnlocked)
                {
                    continue;
                }
                LevelData.Camera.CameraMode[] levels = scroll.Levels;
                for (int j = 0; j < levels.Length; j++)
                {
                    LevelData.Camera.CameraMode level = levels[j];
                    if (level.IsCleared())
                    {
                        num++;
                    }
                }
            }
            if (num >= 2)
            {
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasNewLevel()
        {
            // Returns on the first new level found in an unlocked scroll; levels in locked scrolls
            // are ignored.
            LevelData.Camera.Scroll[] array = levelLoader.GetScrolls();
            for (int i = 0; i < array.Length; i++)
            {
                LevelData.Camera.Scroll scroll = array[i];
                if (!scroll.IsUnlocked)
                {
                    continue;
                }
                LevelData.Camera.CameraMode[] levels = scroll.Levels;
                for (int j = 0; j < levels.Length; j++)
                {
                    LevelData.Camera.CameraMode level = levels[j];
                    if (level.IsNew())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartStoryMode(object state)
        {
            // Acts only when flag 204 is set. After loading the story catalog and restoring
            // progress, two or more cleared levels queue Prepare. If fewer are cleared, the
            // skip-prepare setting is on and no level is new, the selected level is started
            // directly. If neither case holds, nothing further happens here.
            if (FeatureSwitches.FeatureFlags.IsSet(204))
            {
                gameMode = GameMode.Story;
                fadeOutTimer = slideTimer;
                levelLoader.LoadCatalog(FeatureSwitches.FeatureFlags.GetString(7844));
                levelLoader.BuildIndex();
                LoadStoryProgress(null);
                if (HasClearedLevels())
                {
                    QueueScreen(GamePhase.Prepare);
                }
                else if (GetSettings().IsSkipPrepareUI && !HasNewLevel())
                {
                    // Finds the CameraMode at the current scroll and level indices by hashing its
                    // name into the level table, then unlocks it along with scroll 0 level 0.
                    levelLoader.GetLevelTable().TryGetValue(Base.Utility.GetStringHash(levelLoader.GetScrolls()[levelLoader.GetScrollIndex()].Levels[levelLoader.GetLevelIndex()].Name), out LevelData.Camera.CameraMode value);
                    value.Unlock(false);
                    levelLoader.GetScrolls()[0].Levels[0].Unlock(false);
                    startState = GameStartState.Normal;
                    // The selected level's name is passed as the state that StartSelectedLevel
                    // receives.
                    ChangeScene(0.3f, 0.3f, false, Vector3.Zero, StartSelectedLevel, levelLoader.GetSelectedLevel().Name);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartVersusMode()
        {
            // Versus uses shakeTimer for fadeOutTimer. It restores saved records and then unlocks
            // every level, so all levels are playable whatever the save holds. The first level and
            // cursor are selected.
            gameMode = GameMode.Vs;
            fadeOutTimer = shakeTimer;
            levelLoader.LoadCatalog(FeatureSwitches.FeatureFlags.GetString(7866));
            LoadStoryProgress(null);
            levelLoader.UnlockAll();
            levelLoader.BuildIndex();
            levelLoader.SelectLevel(0, 0);
            levelLoader.SetCursor(0, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartCoopMode()
        {
            // Returns without effect when flag 208 is set, the opposite sense of the story check.
            if (FeatureSwitches.FeatureFlags.IsSet(208))
            {
                return;
            }
            gameMode = GameMode.CoopCampaign;
            fadeOutTimer = blinkTimer;
            levelLoader.LoadCatalog(FeatureSwitches.FeatureFlags.GetString(7890));
            levelLoader.BuildIndex();
            LoadStoryProgress(null);
            // Falls back to scroll 0 level 0 and resets the scroll in three cases: the saved
            // scroll index is past the end, it is negative, or that scroll is locked.
            if (levelLoader.GetScrolls().Length <= AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex || AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex < 0 || !levelLoader.GetScrolls()[AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex].IsUnlocked)
            {
                levelLoader.SelectLevel(0, 0);
                levelLoader.SetCursor(0, 0);
                levelLoader.ResetScroll();
                return;
            }
            // Restores the scroll position, then selects the saved level. It uses level 0 of that
            // scroll when the saved level index is not below the level count. Example: scroll 2
            // has 4 levels and lastLevelIndex is 7, so (2,0) is selected. Unlike
            // LoadStoryProgress, this also moves the cursor.
            levelLoader.SetScrollPosition(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollControllerPos);
            if (levelLoader.GetScrolls()[AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex].Levels.Length <= AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex)
            {
                levelLoader.SelectLevel(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, 0);
                levelLoader.SetCursor(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, 0);
            }
            else
            {
                levelLoader.SelectLevel(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex);
                levelLoader.SetCursor(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetSessions()
        {
            // Resets both halves of slideTimer and blinkTimer and clears the achievement list
            // screen.
            slideTimer.First.Reset();
            slideTimer.Second.Reset();
            blinkTimer.First.Reset();
            blinkTimer.Second.Reset();
            achievementListScreen.Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStoryProgress(object state)
        {
            // Acts only when flag 212 is set. It reloads player data, resets level progress and
            // sets gold from the save. It then copies each saved level record onto the matching
            // catalog entry by ID; records whose ID is not in the level table are skipped.
            if (FeatureSwitches.FeatureFlags.IsSet(212))
            {
                arena.DownloadPlayerData();
                startState = GameStartState.Normal;
                levelLoader.ResetProgress();
                SetPlayerGold(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.gold);
                foreach (int key in AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords.Keys)
                {
                    if (levelLoader.GetLevelTable().TryGetValue(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[key].ID, out LevelData.Camera.CameraMode value))
                    {
                        // secret is read before MissionFlags.Init and written back afterwards, so
                        // the level keeps its secret value whatever Init does.
                        bool secret = value.secret;
                        GameSaveData.StoryModeRecord.LevelRecord levelRecord = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[key];
                        value.MissionFlags.Init(levelRecord.missionClearFlags.Data);
                        value.secret = secret;
                        value.IsChallenge = levelRecord.Ischallenge;
                        value.BestTotal = levelRecord.bestTotal;
                        value.BestRankEasy = levelRecord.bestrankeasy;
                        value.BestRankNormal = levelRecord.bestranknormal;
                        value.BestRankHard = levelRecord.bestrankhard;
                        value.CoopPassed = levelRecord.coopPassed;
                        value.CoopBestScore = levelRecord.coopBestScore;
                    }
                }
                // Unlocks are recomputed only after every record has been applied, so they reflect
                // the loaded clears.
                levelLoader.ApplyRecords(null, null);
                levelLoader.UpdateUnlocks();
                // Uses the same index checks as StartCoopMode to choose the saved scroll and level
                // or fall back to (0,0), but without moving the cursor.
                if (levelLoader.GetScrolls().Length <= AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex || AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex < 0 || !levelLoader.GetScrolls()[AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex].IsUnlocked)
                {
                    levelLoader.SelectLevel(0, 0);
                    levelLoader.ResetScroll();
                }
                else
                {
                    levelLoader.SetScrollPosition(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollControllerPos);
                    if (levelLoader.GetScrolls()[AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex].Levels.Length <= AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex)
                    {
                        levelLoader.SelectLevel(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, 0);
                    }
                    else
                    {
                        levelLoader.SelectLevel(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex, AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex);
                    }
                }
                storyShopPanel.Refresh();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAchievements(GUIEngine.Control sender, object data, int value)
        {
            // Opens the leaderboard client with false before switching to the Achievements phase.
            LeaderboardClient.Open(false);
            NextPhase = GamePhase.Achievements;
            ChangeScene(0.25f, 0.25f, false, Vector3.Zero, enterNextPhaseCallback, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnQuit(GUIEngine.Control sender, object data, int value)
        {
            // Shows a translated confirmation whose handler is OnQuitConfirmed, so quitting only
            // happens through that dialog.
            messageDialog.ShowMessage(Language.Translate(FeatureSwitches.FeatureFlags.GetString(7912)), false, OnQuitConfirmed, null, null, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnQuitConfirmed(GUIEngine.Control sender, object data, int value)
        {
            QueueScreen(GamePhase.Quit);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTransitionProgress(float progress)
        {
            // Passes progress straight to standardCutscenePlayer; FinishTransition likewise hands
            // off to its Finish.
            standardCutscenePlayer.SetProgress(progress);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishTransition()
        {
            standardCutscenePlayer.Finish();
        }
    }
}
