/*
 * Takes a level from its start request through loading and play, and writes the save file.
 * BeginLevel updates presence and analytics, stores the load parameters in fields and starts a
 * background thread running LoadLevelContent, which may clear the scene caches, prepares the arena
 * and sets NextPhase to Playing. Update starts the arena once the phase is Playing, the fade timer
 * is idle and a start is pending, then steps it and records replay frames. The save path stores a
 * target phase and a callback in phaseAfterSave and afterSaveCallback, and WriteSaveFile applies
 * both after writing. Several entry points act only when a numbered feature flag allows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Profile;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Engine.Base;
using Engine.Scene;
using GUIEngine;
using FeatureSwitches;

namespace Gameplay
{
	internal partial class MainGame : Microsoft.Xna.Framework.Game, IGameShop
	{
		public GameSaveData.DifficultyLevel Difficulty
		{
			get { return difficulty; }
			set { difficulty = value; }
		}

		/// <summary>
		/// Set true by BeginLevel; Update reads it to call arena.StartGame once and then clears it.
		/// </summary>
		public bool PendingStart
		{
			get { return isStartPending; }
			set { isStartPending = value; }
		}

		/// <summary>
		/// Sums BestTotal over records that are not challenges, while ChallengeTotalScore sums the
		/// rest, so the two split every record: story records of 100 and 30 and a challenge record
		/// of 50 give 130 and 50.
		/// </summary>
		public int StoryTotalScore
		{
			get
			{
				int total = 0;
				foreach (LevelCatalog.Camera.CameraMode record in levelLoader.GetLevelRecords().Values)
				{
					if (!record.IsChallenge)
					{
						total += record.BestTotal;
					}
				}
				return total;
			}
		}

		public int ChallengeTotalScore
		{
			get
			{
				int total = 0;
				foreach (LevelCatalog.Camera.CameraMode record in levelLoader.GetLevelRecords().Values)
				{
					if (record.IsChallenge)
					{
						total += record.BestTotal;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// Records the entry in levelsSinceCacheClear and reports whether the batch was flushed into
		/// pendingFiles. An entry already in levelsSinceCacheClear returns false at once, so duplicates never
		/// count twice.
		/// </summary>
		private bool AddPendingEntry(string entry)
		{
			if (levelsSinceCacheClear.Contains(entry))
			{
				return false;
			}
			levelsSinceCacheClear.Add(entry);
			if (pendingFiles.Contains(entry) && pendingFiles.Count + levelsSinceCacheClear.Count * 5 > 44)
			{
				// Flushing copies failed entries into pendingFiles without duplicating them. It
				// then empties levelsSinceCacheClear, so the weighted count starts over.
				foreach (string file in levelsSinceCacheClear)
				{
					if (!pendingFiles.Contains(file))
					{
						pendingFiles.Add(file);
					}
				}
				levelsSinceCacheClear.Clear();
				return true;
			}
			// The weighted count gives each entry added since the last flush five times the weight
			// of a pending file: with 30 pending files, a third new entry makes 30 + 3 × 5 = 45,
			// which is over 41, so the batch is flushed and true is returned.
			if (pendingFiles.Count + levelsSinceCacheClear.Count * 5 > 41)
			{
				foreach (string file in levelsSinceCacheClear)
				{
					if (!pendingFiles.Contains(file))
					{
						pendingFiles.Add(file);
					}
				}
				levelsSinceCacheClear.Clear();
				return true;
			}
			return false;
		}

		public void BeginLevel(string levelName, string levelFile, GameSaveData.DifficultyLevel level)
		{
			// With flag 68 off, the call does nothing: no state change and no loading thread.
			if (FeatureFlags.IsEnabled(68))
			{
				// The result of AddPendingEntry is stored in clearCachesBeforeLoad. LoadLevelContent checks it
				// to decide whether to clear the scene caches before loading.
				clearCachesBeforeLoad = AddPendingEntry(levelName);
				switch (GetGameMode())
				{
					case GameMode.Story:
					case GameMode.Challenge:
						// Story and Challenge levels update presence only when the start state is
						// not Credits.
						if (startState != GameStartState.Credits)
						{
							engineHost.UpdateInGamePresenceState(FeatureFlags.GetString(5332), FeatureFlags.GetString(5360), levelName);
						}
						break;
					case GameMode.CoopCampaign:
						engineHost.UpdateInGamePresenceState(FeatureFlags.GetString(5390), FeatureFlags.GetString(5418), levelName);
						break;
					case GameMode.Vs:
						engineHost.UpdateInGamePresenceState(FeatureFlags.GetString(5448), "", "");
						break;
				}
				PerformanceProfiler.DefaultInstance.Reset();
				int levelHash = Utility.GetStringHash(levelName);
				LevelCatalog.Camera.CameraMode record;
				// Level records are keyed by the string hash of the level name; the record found is
				// the level played. A name with no record still reports analytics, and the three
				// timers are not restarted.
				if (levelLoader.GetLevelRecords().TryGetValue(levelHash, out record))
				{
					cameraView = record;
					engineHost.GetAnalytics().SetLevelInfo(record.Name, record.Chapter);
					blinkTimer.Begin(record.Chapter);
					slideTimer.Begin(record.Chapter);
					pulseTimer.Begin(record.Chapter);
				}
				else
				{
					engineHost.GetAnalytics().SetLevelInfo(levelName, FeatureFlags.GetString(5456));
				}
				// The load parameters are all assigned before the thread starts, because
				// LoadLevelContent reads them from these fields rather than receiving them as
				// arguments.
				isStartPending = true;
				loadingLevelName = levelName;
				loadingLevelFile = levelFile;
				difficulty = level;
				profile = PreloadLookup.LevelLoaderProvider.GetInstance().GetLoader(levelName);
				// The phase is set to Loading before the thread starts, so the loader's later
				// assignment of NextPhase follows it.
				ChangeState(GameStates.GamePhase.Loading);
				levelLoadThread = new Thread(new ThreadStart(LoadLevelContent));
				// The music fades in 0.1 s when isNetworkReady is true and in 1 s otherwise.
				if (isNetworkReady)
				{
					uiSound.UIStopMusic(0.1f);
				}
				else
				{
					uiSound.UIStopMusic(1f);
				}
				levelLoadThread.Priority = ThreadPriority.Normal;
				levelLoadThread.Start();
			}
		}

		/// <summary>
		/// Called from LoadLevelContent inside a try whose exceptions are swallowed, so a failure
		/// partway through leaves the later caches as they were and loading still goes on.
		/// </summary>
		public void ClearSceneCaches()
		{
			AppHost.GameContext.GetInstance().GetSceneManager().UnloadScene();
			SkinMeshRenderableCreator.Instance.Clean(AppHost.GameContext.GetInstance().GetResourceCache());
			StaticMeshRenderableCreator.Instance.Clean(AppHost.GameContext.GetInstance().GetResourceCache());
			AppHost.GameContext.GetInstance().GetResourceCache().CleanModelData();
			AppHost.GameContext.GetInstance().GetResourceCache().CleanSkeletonCache();
			AppHost.GameContext.GetInstance().GetRenderDevice().IndexBufferManager.InvalidateAllSegments();
			AppHost.GameContext.GetInstance().GetRenderDevice().VertexBufferManager.InvalidateAllSegments();
			AppHost.GameContext.GetInstance().GetEffectSystem().Clear();
			AppHost.GameContext.GetInstance().ClearTextureCache();
			// The effect system is cleared before the texture cache is emptied and released only
			// after it.
			AppHost.GameContext.GetInstance().GetEffectSystem().Release();
			AppHost.GameContext.GetInstance().ClearAudioCache();
			AppHost.GameContext.GetInstance().GetResourceCache().CleanSfxInstanceCache();
			GC.Collect();
		}

		/// <summary>
		/// Runs on the background thread started by BeginLevel. It reads loadingLevelName, loadingLevelFile,
		/// difficulty and profile as BeginLevel left them.
		/// </summary>
		private void LoadLevelContent()
		{
			if (FeatureFlags.IsEnabled(72))
			{
				try
				{
					if (clearCachesBeforeLoad)
					{
						ClearSceneCaches();
					}
				}
				catch (Exception)
				{
				}
				// Loading waits for effectThread to finish, when one exists, before the arena is
				// prepared.
				if (effectThread != null)
				{
					effectThread.Join();
				}
				Log.Instance.Info(FeatureFlags.GetString(5474), new object[] { loadingLevelName, loadingLevelFile, difficulty });
				arena.PrepareArena(loadingLevelName, loadingLevelFile, difficulty);
				// Sets NextPhase to Playing once the arena is ready. Other content is still
				// loading at this point.
				NextPhase = GameStates.GamePhase.Playing;
				Log.Instance.Info(FeatureFlags.GetString(5546), new object[0]);
				if (profile != null)
				{
					profile.Preload();
				}
				// The list variable is reused three times: first for skinned renderables, created
				// through the factory, then for director cameras, which replace the cleared set,
				// then for UI pages, loaded with Page.FromFile and not kept here.
				List<string> files = arena.GetSkinedRenderables();
				arena.PreloadEffects();
				for (int i = 0; i < files.Count; i++)
				{
					RenderableFactory.Instance.Create(FeatureFlags.GetString(5582), files[i], AppHost.GameContext.GetInstance().GetResourceCache());
				}
				files = arena.GetDirectorCameras();
				CameraDirector.GetInstance().Clear();
				for (int i = 0; i < files.Count; i++)
				{
					CameraDirector.GetInstance().AddCamera(files[i]);
				}
				files = arena.GetUIs();
				for (int i = 0; i < files.Count; i++)
				{
					Page.FromFile(files[i]);
				}
				ParticlePoolSimpleRenderable.InitPool();
				GC.Collect();
			}
		}

		/// <summary>
		/// The notice is dismissed only when a pad is reported connected; otherwise it stays on
		/// screen.
		/// </summary>
		private void DismissGamePadNotice(object state)
		{
			if (VirtualGamePadManager.Instance.GamePadConnected)
			{
				cameraController.Dismiss(GameConstant.INFOLEVEL_GAMEPAD_DISCONNECTED);
			}
		}

		/// <summary>
		/// Always reports success; the arena call's outcome is not checked.
		/// </summary>
		public bool ApplyPlayerMode(bool enabled)
		{
			arena.SetPlayerMode(enabled);
			return true;
		}

		protected override void Update(GameTime gameTime)
		{
			// Unlike the other gates here, this body runs when flag 76 is off.
			if (!FeatureFlags.IsEnabled(76))
			{
				PollFrameInput();
				try
				{
					VirtualGamePadManager.Instance.Refresh((float)gameTime.ElapsedGameTime.TotalMilliseconds);
					float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
					long ticks = gameTime.TotalGameTime.Ticks;
					// Outside Playing, a frozen clock passes zero elapsed time to the replay
					// system and the overlay.
					if (IsTimeFrozen() && currentPhase != GameStates.GamePhase.Playing)
					{
						elapsed = 0f;
					}
					AppHost.GameContext.GetInstance().GetReplaySystem().Advance(elapsed);
					int stepMs = 0;
					// In Playing with no fade timer, the method returns early, so the overlay and
					// base.Update do not run this frame.
					if (currentPhase == GameStates.GamePhase.Playing && fadeOutTimer == null)
					{
						return;
					}
					if (currentPhase == GameStates.GamePhase.Playing && !fadeOutTimer.IsBusy())
					{
						InputRouter.GetInstance().ClearInput();
						if (isStartPending)
						{
							uiSound.UIStopMusic(2f);
							string scriptName = levelLoader.GetCurrentLevel().ScriptName;
							StageState stageState;
							if (levelLoader.GetCurrentLevel().IsNew())
							{
								stageState = StageState.stageNew;
							}
							else if (levelLoader.GetCurrentLevel().IsCleared())
							{
								stageState = StageState.stageClear;
							}
							else
							{
								stageState = StageState.stageNormal;
							}
							PlayerStartInfo[] players = null;
							if (gameMode == GameMode.Vs)
							{
								// Versus always gets two active players, with health and chi taken
								// from versusSettings for each index.
								players = new PlayerStartInfo[2];
								for (int i = 0; i < 2; i++)
								{
									players[i] = default(PlayerStartInfo);
									players[i].active = true;
									int health = 0;
									int chi = 0;
									versusSettings.GetStartStats(i, ref health, ref chi);
									players[i].healthNum = health;
									players[i].chiNum = chi;
								}
							}
							// Tutorial mode applies only when the mode is not StoryReplay and the
							// save has it turned on; a cleared level starts at checkpoint 0 and
							// any other level starts at its StartCheckpoint.
							arena.StartGame(ticks, startState, gameMode != GameMode.StoryReplay && AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialModeOn, gameMode, levelLoader.GetCurrentLevel().IsCleared() ? 0 : levelLoader.GetCurrentLevel().StartCheckpoint, stageState, levelLoader.GetCurrentLevel().IsFirstBonusMissionCleared(), levelLoader.GetCurrentLevel().IsSecondBonusMissionCleared(), scriptName, players);
							isStartPending = false;
						}
						// During replay playback the arena is not stepped here, so stepMs stays 0
						// and frameCount does not grow.
						if (!AppHost.GameContext.GetInstance().GetReplaySystem().IsPlayingBack())
						{
							stepMs = arena.UpdateGame(ticks);
							frameCount += stepMs;
						}
						if (!arena.IsPaused)
						{
							// Frames are recorded only while the arena is not paused; stepMs is in
							// milliseconds, so a step of 16 is stored as 0.016 s.
							AppHost.GameContext.GetInstance().GetReplaySystem().Record.AddFrame(elapsed, stepMs * 0.001f, VirtualGamePadManager.Instance.GetPad(0));
						}
					}
					else if (currentPhase == GameStates.GamePhase.Cutscene || currentPhase == GameStates.GamePhase.Ending)
					{
						stepMs = arena.UpdateGame(ticks);
						frameCount += stepMs;
						// When a cutscene or ending is paused, vibration is turned off on all four
						// pads.
						if (arena.IsPaused)
						{
							Microsoft.Xna.Framework.Input.GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
							Microsoft.Xna.Framework.Input.GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
							Microsoft.Xna.Framework.Input.GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
							Microsoft.Xna.Framework.Input.GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
						}
					}
					// The overlay gets at most 0.03 s per frame, so a 0.1 s hitch advances it by
					// only 0.03 s.
					UpdateOverlay(elapsed > 0.03f ? 0.03f : elapsed);
					try
					{
						PerformanceProfiler.DefaultInstance.BeginProfileElement(0, 1, FeatureFlags.GetString(5602));
						base.Update(gameTime);
						PerformanceProfiler.DefaultInstance.EndProfileElement(0, 1);
					}
					catch (Exception ex)
					{
						Log.Instance.Error(FeatureFlags.GetString(5628), new object[] { ex.Message, ex.StackTrace });
						NetworkLoggingManager.Instance.ReportCrash(FeatureFlags.GetString(5690), ex);
						System.Windows.Forms.Application.Exit();
					}
				}
				catch (Exception ex)
				{
					Log.Instance.Error(FeatureFlags.GetString(5722), new object[] { ex.Message, ex.StackTrace });
					System.Windows.Forms.MessageBox.Show(FeatureFlags.GetString(5778));
					throw;
				}
			}
		}

		protected override void Draw(GameTime gameTime)
		{
			if (FeatureFlags.IsEnabled(80))
			{
				try
				{
					// frameTimer measures the time between Draw calls; TimeSpan ticks are 100 ns,
					// so 600000 ticks is 60 ms, over the 50 ms limit, and is logged.
					frameTimer.Stop();
					float frameMs = frameTimer.Elapsed.Ticks / 10000f;
					if (frameMs > 50f)
					{
						Log.Instance.Info(FeatureFlags.GetString(5808), new object[] { frameMs });
					}
					frameTimer.Reset();
					frameTimer.Start();
					RenderFrame(gameTime);
					base.Draw(gameTime);
					PerformanceProfiler.DefaultInstance.FrameEnd();
				}
				catch (Exception ex)
				{
					Log.Instance.Error(ex.Message, new object[0]);
					Log.Instance.Error(ex.StackTrace, new object[0]);
					throw;
				}
			}
		}

		private void EnterTransition()
		{
			// The current phase is saved in NextPhase so ReapplyStage can return to it.
			NextPhase = currentPhase;
			ChangeState(GameStates.GamePhase.Transitioning);
		}

		/// <summary>
		/// The phase and callback are stored for WriteSaveFile; ChangeState runs before
		/// EnterTransition, so whatever currentPhase holds afterwards becomes NextPhase.
		/// </summary>
		private void QueueTransition(Callbacks.ActionHandler callback, GameStates.GamePhase next)
		{
			phaseAfterSave = next;
			afterSaveCallback = callback;
			ChangeState(GameStates.GamePhase.PanelTransition);
			EnterTransition();
		}

		private void QueueFadeTransition(Callbacks.ActionHandler callback, GameStates.GamePhase next)
		{
			phaseAfterSave = next;
			afterSaveCallback = callback;
			ChangeState(GameStates.GamePhase.FadeTransition);
			EnterTransition();
		}

		/// <summary>
		/// Restores the phase saved by EnterTransition and, when that phase is FadeTransition,
		/// resumes the fade as well.
		/// </summary>
		private void ReapplyStage()
		{
			ChangeState(NextPhase);
			if (NextPhase == GameStates.GamePhase.FadeTransition)
			{
				ResumeFade();
			}
		}

		public void SaveAndQuit(object state)
		{
			// Outside demo mode, the save is written before leaving. skipProgressCopy makes
			// WriteSaveFile skip copying progress. In demo mode the game exits without saving.
			if (!AppHost.GameContext.GetInstance().IsDemoMode())
			{
				skipProgressCopy = true;
				phaseAfterSave = GameStates.GamePhase.Exit;
				afterSaveCallback = null;
				// The early return leaves the move to Exit to WriteSaveFile, which changes state
				// after writing; with afterSaveCallback null, no callback follows.
				WriteSaveFile();
				return;
			}
			phaseAfterSave = GameStates.GamePhase.Exit;
			ChangeState(phaseAfterSave);
		}

		public void ShowSavingMessage(object state)
		{
			cameraController.Show(GameConstant.INFOLEVEL_SAVINGLOADINGGAME, Language.GetText(FeatureFlags.GetString(5842)), null, null, 1f);
		}

		public void CopyProgressToSave()
		{
			// Runs only when flag 84 is off; locked levels are left in the save exactly as they
			// were.
			if (!FeatureFlags.IsEnabled(84))
			{
				AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.diffLevel = difficulty;
				AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollIndex = levelLoader.GetScrollIndex();
				AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex = levelLoader.GetLevelIndex();
				AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastScrollControllerPos = levelLoader.GetScrollControllerPos();
				foreach (int levelId in levelLoader.GetLevelRecords().Keys)
				{
					LevelCatalog.Camera.CameraMode record = levelLoader.GetLevelRecords()[levelId];
					if (record.IsUnlocked())
					{
						GameSaveData.StoryModeRecord.LevelRecord saved;
						// A level with no saved record gets a new one keyed by its ID; existing
						// ones are then overwritten field by field.
						if (!AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords.ContainsKey(levelId))
						{
							saved = new GameSaveData.StoryModeRecord.LevelRecord();
							saved.ID = levelId;
							AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords.Add(levelId, saved);
						}
						saved = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[levelId];
						saved.ID = levelId;
						saved.missionClearFlags = new Flag32();
						// In demo mode, flag 6 is cleared on the live record itself before it is
						// copied, so the in-memory record changes as well.
						if (AppHost.GameContext.GetInstance().IsDemoMode())
						{
							record.MissionFlags.SetFlag(6, false);
						}
						saved.missionClearFlags.Init(record.MissionFlags.Data);
						saved.bestTotal = record.BestTotal;
						saved.Ischallenge = record.IsChallenge;
						saved.bestrankeasy = record.BestRankEasy;
						saved.bestranknormal = record.BestRankNormal;
						saved.bestrankhard = record.BestRankHard;
						saved.coopPassed = record.CoopPassed;
						saved.coopBestScore = record.CoopBestScore;
					}
				}
			}
		}

		private void WriteSaveFile()
		{
			if (FeatureFlags.IsEnabled(88))
			{
				try
				{
					try
					{
						string path = com.talrerex.HurricaneXOL.Engine.FileSystem.BaseRoot + FeatureFlags.GetString(5872) + GameSaveData.CurrentSaveName;
						// FileMode.Create truncates an existing save, and the file is opened
						// before progress is copied, so a failure in copying or serializing
						// reaches the catch and shows the failure notice.
						FileStream stream = File.Open(path, FileMode.Create, FileAccess.Write);
						if (!skipProgressCopy)
						{
							CopyProgressToSave();
						}
						AppHost.GameContext.GetInstance().SaveGameData(stream);
						stream.Close();
						if (phaseAfterSave == GameStates.GamePhase.SaveAndReturn)
						{
							// Only SaveAndReturn gets a completion handler, OnSaveComplete, passed
							// with the notice.
							cameraController.Show(GameConstant.INFOLEVEL_SAVINGLOADINGGAME, Language.GetText(FeatureFlags.GetString(5886)), null, new Notices.CameraRig.SaveCompleteHandler(OnSaveComplete), 1f);
						}
						else
						{
							cameraController.Show(GameConstant.INFOLEVEL_SAVINGLOADINGGAME, Language.GetText(FeatureFlags.GetString(5916)), null, null, 1f);
						}
					}
					catch (Exception)
					{
						cameraController.Show(GameConstant.INFOLEVEL_SAVEGAME_FAILED, HurricaneX.Strings.MSG_SaveFailed, null, null, 2f);
					}
				}
				finally
				{
					// skipProgressCopy is reset in every case, so a later save copies progress
					// unless SaveAndQuit sets it again.
					skipProgressCopy = false;
				}
				// The stored phase is applied and the callback invoked with null whether or not
				// the save succeeded.
				ChangeState(phaseAfterSave);
				if (afterSaveCallback != null)
				{
					afterSaveCallback.Invoke(null);
				}
			}
		}
	}
}
