/*
 * Holds part of the game's main loop: a per-frame scene update and the switch between screens.
 * When switch 228 is on, UpdateScene wakes sleeping SFX actors, swings each orbiting actor around
 * its stored centre and handles debug keys that reset or strip the scene. ChangeState runs exit
 * work for the phase being left and enter work for the new one. Most enter cases also publish a
 * presence string taken from the switch table. Every case can read the outgoing phase because
 * currentPhase is overwritten only after the switch.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Scene;

namespace Gameplay
{
	internal partial class MainGame : Microsoft.Xna.Framework.Game, IGameShop
	{
		/// <summary>
		/// Does nothing unless switch 228 is on. The child count is read again on every loop test,
		/// so changes to the root's children take effect within the same pass.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateScene(float elapsed, IGameInput input)
		{
			if (FeatureSwitches.FeatureFlags.Check(228))
			{
				int num = 0;
				while (num < AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChildNum())
				{
					bool flag = AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChild(num) is SFXActor;
					if (flag)
					{
						SFXActor sFXActor = AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChild(num) as SFXActor;
						bool flag2 = !sFXActor.IsActive;
						if (flag2)
						{
							sFXActor.Activate();
						}
					}
					num++;
				}
				foreach (OrbitingActor current in this.particles)
				{
					// The point sits on a circle of radius 2 around the stored Position. At Angle
					// 0 that is (X, Y+2, Z), and at π/2 it is (X+2, Y, Z). The angle grows after
					// the point is built, so each frame draws the previous frame's angle. At 4
					// rad/s a full turn takes about 1.57 s.
					Vector3 position = new Vector3(current.Position.X + (float)Math.Sin((double)current.Angle) * 2f, current.Position.Y + (float)Math.Cos((double)current.Angle) * 2f, current.Position.Z);
					current.Angle += elapsed * 4f;
					// A pure translation replaces the actor's whole local transform, which
					// discards any rotation or scale it had.
					Matrix transformation = Matrix.CreateTranslation(position);
					current.Actor.SetLocalTransform(transformation);
				}
				input.GetKeyPressed(31);
				bool keyPressed = input.GetKeyPressed(32);
				if (keyPressed)
				{
					// The scene is reset before the monster record is taken.
					AppHost.GameContext.GetInstance().GetStageManager().ResetScene();
					AppHost.GameContext.GetInstance().RecordMonsters();
				}
				bool keyPressed2 = input.GetKeyPressed(33);
				if (keyPressed2)
				{
					Random random = new Random();
				}
				bool keyPressed3 = input.GetKeyPressed(310);
				if (keyPressed3)
				{
					// Detaches every root child except lights. The i-- keeps the index steady
					// after a detach, because the next child shifts into that slot. With [Light,
					// A, B], i=1 detaches A, and B is then checked at index 1.
					for (int i = 0; i < AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChildNum(); i++)
					{
						bool flag3 = AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChild(i) is LightActor;
						if (!flag3)
						{
							// The as cast gives null for children that are not SFX actors. Those
							// are only detached, while SFX actors are also handed to ScheduleActor
							// under their own name.
							SFXActor sca = AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChild(i) as SFXActor;
							AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor.GetChild(i).DetachFromParent();
							bool flag4 = sca != null;
							if (flag4)
							{
								AppHost.GameContext.GetInstance().ScheduleActor(sca.GetName(), sca);
							}
							i--;
						}
					}
					// The orbiting entries point at actors that have just been detached, so the
					// list is emptied with them.
					this.particles.Clear();
				}
			}
		}

		/// <summary>
		/// Does nothing when switch 232 is on or when the target equals the current phase, so
		/// re-entering a phase runs neither exit nor enter work.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ChangeState(GameStates.GamePhase phase)
		{
			bool flag = FeatureSwitches.FeatureFlags.Check(232);
			if (!flag)
			{
				bool flag2 = this.currentPhase == phase;
				if (!flag2)
				{
					// Cleared on every real change. Only the Null case sets it back to true.
					this.isTransitioning = false;
					GameStates.GamePhase previousPhase = this.currentPhase;
					// Only three phases have exit work. Leaving any other phase goes straight to
					// the enter work.
					switch (previousPhase)
					{
					case GameStates.GamePhase.StartSinglePlayerGame:
						this.singlePlayerSetup.Deactivate();
						break;
					case GameStates.GamePhase.StartSinglePlayerGame_Nightmare:
						this.achievementTracker.Deactivate();
						break;
					case GameStates.GamePhase.Shop:
						this.shopScreen.Deactivate();
						break;
					}
					// Enter work for the target phase. Phases with no case here only get
					// currentPhase updated. The presence calls always pass empty strings for the
					// last two arguments.
					switch (phase)
					{
					case GameStates.GamePhase.MainMenu:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8108), "", "");
						break;
					case GameStates.GamePhase.InGame:
					case GameStates.GamePhase.Permission:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8124), "", "");
						break;
					case GameStates.GamePhase.GameLost:
					case GameStates.GamePhase.GameWon:
					case GameStates.GamePhase.StartSurvival:
						this.achievementListScreen.Close();
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8140), "", "");
						break;
					case GameStates.GamePhase.Null:
						this.introSlideShow = null;
						this.playerStatusScreen.Activate();
						this.isTransitioning = true;
						this.cameraView = null;
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8156), "", "");
						break;
					case GameStates.GamePhase.MuteForGameLost:
						GameSaveData.EndRecordPlayTime(false);
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8172), "", "");
						this.achievementListScreen.Activate();
						break;
					case GameStates.GamePhase.Finish:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8188), "", "");
						this.isCameraLocked = true;
						GameSaveData.BeginRecordPlayTime();
						// 1.5707964f is π/2 as a float.
						this.cameraShake = 1.5707964f;
						this.Brightness = 0f;
						this.stageDirector.Prepare();
						this.levelLoader.Reload();
						this.stageDirector.Activate();
						// currentPhase still holds the phase being left here, so the director
						// records where it was entered from.
						this.stageDirector.SetPreviousPhase(this.currentPhase);
						break;
					case GameStates.GamePhase.StartSinglePlayerGame:
						// The comparison is with the phase being left. Coming from Options starts
						// the shake at π/2, and coming from anywhere else starts it at 0.
						this.cameraShake = (this.currentPhase == GameStates.GamePhase.Options) ? 1.5707964f : 0f;
						this.Brightness = 0f;
						this.singlePlayerSetup.Reset();
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8222), "", "");
						this.singlePlayerSetup.Activate();
						break;
					case GameStates.GamePhase.StartSinglePlayerGame_Nightmare:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8238), "", "");
						this.cameraShake = (this.currentPhase == GameStates.GamePhase.Options) ? 1.5707964f : 0f;
						this.Brightness = 0f;
						this.achievementTracker.Activate();
						this.achievementTracker.Begin();
						break;
					case GameStates.GamePhase.StartSinglePlayerTutorialGame:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8254), "", "");
						this.fadeOutTimer.Setup(false);
						this.fadeOutTimer.Activate();
						break;
					case GameStates.GamePhase.StartConnectInternetGame:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8270), "", "");
						this.flowController.Connect();
						break;
					case GameStates.GamePhase.StartSingleRoleGame:
						this.loadingScreen.Stop();
						break;
					case GameStates.GamePhase.PlatformEdit:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8286), "", "");
						this.LeaderboardClient.Open();
						break;
					case GameStates.GamePhase.MapSelect:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8302), "", "");
						this.flowController.Start(this.eventHandlers[GameStates.GamePhase.Options], true);
						break;
					case GameStates.GamePhase.StartInfiniteMode:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8318), "", "");
						this.statsTracker.Activate();
						this.statsTracker.Refresh();
						break;
					case GameStates.GamePhase.InfiniteMode_Nightmare:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8352), "", "");
						this.modePicker.Focus();
						break;
					case GameStates.GamePhase.GameMode:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8386), "", "");
						break;
					case GameStates.GamePhase.Achievement:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8402), "", "");
						this.achievementsMenu.Begin(true);
						break;
					case GameStates.GamePhase.AchievementGained:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8436), "", "");
						this.OpenInfiniteMode(true);
						break;
					case GameStates.GamePhase.Options:
						// Options publishes no presence string. It only activates the leaderboard
						// client when the game started in the Credits state.
						bool flag3 = this.startState == GameStartState.Credits;
						if (flag3)
						{
							this.LeaderboardClient.Activate();
						}
						break;
					case GameStates.GamePhase.CustomControl:
						this.scriptedCutscenePlayer.Activate();
						break;
					case GameStates.GamePhase.Help:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8470), "", "");
						this.uiSound.UIPlayMusic(1f);
						this.levelLoader.Activate();
						break;
					case GameStates.GamePhase.Leaderboard:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8502), "", "");
						this.ClickHandler.Activate();
						break;
					case GameStates.GamePhase.Language:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8518), "", "");
						this.LanguageScreen.Activate();
						break;
					case GameStates.GamePhase.Shop:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8534), "", "");
						this.shopScreen.Activate();
						break;
					case GameStates.GamePhase.Extras:
						this.engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.GetString(8568), "", "");
						this.extrasScreen.Activate();
						break;
					case GameStates.GamePhase.Settings:
						this.TeamSetupPanel.Activate();
						break;
					case GameStates.GamePhase.Prepare:
						// The level about to be played; back returns to the phase being left.
						this.stageDirector.SetText("Level", this.levelLoader.GetSelectedLevel().Name);
						this.stageDirector.SetPreviousPhase(this.currentPhase);
						break;
					}
					// Assigned last so that every case above still sees the outgoing phase.
					this.currentPhase = phase;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MainGame()
		{
			// Set once, when the type is first used.
			MainGame.MaxSaveSlots = 10;
		}

		/// <summary>
		/// An actor moved in a circle by UpdateScene. Position is the circle's centre, and Angle is
		/// in radians and grows by 4 per second.
		/// </summary>
		private class OrbitingActor
		{
			public Vector3 Position;

			public float Angle;

			public SFXActor Actor;
		}

		private struct MenuItem
		{
			public string Title;

			public int Index;

			public string Subtitle;

			public string Description;

			public string Tag;

			public bool IsUnlocked;

			public bool IsCompleted;

			public int Score;

			public bool IsFavorite;
		}

		private struct LevelEntry
		{
			public string LevelName;

			public string LevelPath;

			public int Stars;

			public bool IsBonus;
		}

		/// <summary>
		/// The entry count is kept beside the array rather than taken from its length.
		/// </summary>
		private struct LevelList
		{
			public LevelEntry[] Levels;

			public int Count;
		}
	}
}
