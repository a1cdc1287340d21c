/*
 * Menu callbacks, level start and end routing and cutscene playback all run on the game's shared
 * phase state. Menu handlers set fields such as startState, chosenPlayPhase or NextPhase and then
 * hand control to ChangeScene, QueueScreen or QueueTransition, whose callbacks run the next step.
 * Text menus keep per-item animation phases in a FloatParamBlock array stored in the menu's Tag;
 * focus handlers set target phases, UpdateMenuAnimation moves each current phase toward its target
 * every frame, and ResetMenuAnimation snaps them. The isScriptedCutscene flag is set when a
 * cutscene starts, and it picks which player both DrawCutscene and UpdateCutscene use.
 */
using System;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;
using System.Runtime.CompilerServices;
namespace Gameplay
{
 internal partial class MainGame:Microsoft.Xna.Framework.Game , com.talrerex.HurricaneXOL.Protocols.IGameShop
  {
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnPlayItem(GUIEngine.Control control,object data,int index)
   {
     // Same as OnGuardedPlayItem but with no demo-mode check; the null control and data and index
     // 0 mark the call as coming from code rather than a menu event.
     chosenPlayPhase=GameStates.GamePhase.PlaySelect;
     OpenChosenPlayPhase(null,null,0);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnGuardedPlayItem(GUIEngine.Control control,object data,int index)
   {
     // In demo mode a localized message is shown and chosenPlayPhase is left unchanged, so no
     // phase opens.
     if(AppHost.GameContext.GetInstance().IsDemoMode())
     {
       ShowMessage(Language.GetText(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6334)));
       return;
     }
     chosenPlayPhase=GameStates.GamePhase.PlaySelect;
     OpenChosenPlayPhase(null,null,0);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnStoreItem(GUIEngine.Control control,object data,int index)
   {
     // The demo check comes before QueueScreen, so in demo mode the Store screen is never queued.
     if(AppHost.GameContext.GetInstance().IsDemoMode())
     {
       ShowMessage(Language.GetText(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6368)));
       return;
     }
     QueueScreen(GameStates.GamePhase.Store);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public Engine.EngineX.CameraState GetCameraState()
   {
     // The result is a snapshot: eye, direction, up vector, projection, vertical field of view and
     // aspect ratio are each read from the game camera's view at call time, and later camera moves
     // do not change it.
     return new Engine.EngineX.CameraState()
     {eye=engineHost.GetGameCamera().GetView().Position,
     dir=engineHost.GetGameCamera().GetView().Direction,
     up=engineHost.GetGameCamera().GetView().Up,
     proj=engineHost.GetGameCamera().GetView().GetProjMatrix(),
     fovy=engineHost.GetGameCamera().GetView().FieldOfView,
     aspect=engineHost.GetGameCamera().GetView().AspectRatio};
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ShowLobbyPanel(bool visible,Microsoft.Xna.Framework.Point position,int first,int second,System.Guid[] ids)
   {
     // When visible is false, position, first, second and ids are ignored and the lobby panel is
     // only deactivated.
     if(visible)
     {
       ambientTrack.ShowLobby(position,first,second,ids);
       return;
     }
     ambientTrack.Deactivate();
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ShowAchievementPopup(bool visible,Microsoft.Xna.Framework.Point position)
   {
     // When visible is true the popup is only repositioned; hiding is the only action on false.
     if(visible)
     {
       UnlockedAchievements.SetPosition(position);
       return;
     }
     UnlockedAchievements.Hide();
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void DrawCutscene(float elapsed)
   {
     // isScriptedCutscene is set by TryPlayScriptedCutscene (true) or PlayStandardCutscene
     // (false), so drawing uses the same player as UpdateCutscene.
     if(isScriptedCutscene)
     {
       scriptedCutscenePlayer.Draw(elapsed);
       return;
     }
     standardCutscenePlayer.Draw(elapsed);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void InvokeCutsceneEndCallback()
   {
     if(cutsceneEndCallback!=null)
     {
       // The end callback receives a null state.
       cutsceneEndCallback(null);
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnContinueSelected(GUIEngine.Control control,object data,int index)
   {
     GetUiSound().UIStopWinLoseMusic();
     // startState must be set before ChangeScene, because OnLevelSelected runs later as the
     // scene-change callback and works from this state; loadingLevelName reuses the name of the
     // level loaded last.
     startState=com.talrerex.HurricaneXOL.Protocols.GameStartState.Continue;
     ChangeScene(0.25f,0.25f,false,Microsoft.Xna.Framework.Vector3.Zero,OnLevelSelected,loadingLevelName);
     uiSound.UIStopWinLoseMusic();
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnNewGameSelected(GUIEngine.Control control,object data,int index)
   {
     // A new game loads whatever level levelLoader currently has selected; TryStartLevel selects
     // it first when called by name.
     startState=com.talrerex.HurricaneXOL.Protocols.GameStartState.Normal;
     ChangeScene(0.25f,0.25f,false,Microsoft.Xna.Framework.Vector3.Zero,OnLevelSelected,levelLoader.GetSelectedLevel().Name);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public bool TryStartLevel(string level)
   {
     // Outside the LevelSelect phase nothing changes and false is returned.
     if(currentPhase==GameStates.GamePhase.LevelSelect)
     {
       // Player mode and story progress are reset before the name lookup, so they change even when
       // SelectLevelByName fails and false is returned.
       ApplyPlayerMode(false);
       LoadStoryProgress(null);
       if(levelLoader.SelectLevelByName(level))
       {
         OnNewGameSelected(null,null,0);
         return true;
       }
     }
     return false;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnGameplayEntered(GUIEngine.Control control,object data,int index)
   {
     // Music is stopped with a 2-second argument, and Brightness is set to π/2 (about 1.571).
     uiSound.UIStopMusic(2f);
     Brightness=MathHelper.PiOver2;
     switch (GetGameMode())
     {
       case com.talrerex.HurricaneXOL.Protocols.GameMode.Story:
       case com.talrerex.HurricaneXOL.Protocols.GameMode.Challenge:
                   // A game started as credits does not update the in-game presence state.
                   if(startState!=com.talrerex.HurricaneXOL.Protocols.GameStartState.Credits)
                   {
                          engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6402),FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6430),loadingLevelName);
                   }
           break;
       case com.talrerex.HurricaneXOL.Protocols.GameMode.CoopCampaign:
           engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6460),FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6488),loadingLevelName);
           break;
       case com.talrerex.HurricaneXOL.Protocols.GameMode.Vs:
           // In Versus mode the presence update gets empty strings for both detail values, unlike
           // the Story, Challenge and coop cases that pass loadingLevelName.
           engineHost.UpdateInGamePresenceState(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6518),"","");
           break;
       // StoryReplay and any mode without a case leave the presence state unchanged.
       case com.talrerex.HurricaneXOL.Protocols.GameMode.StoryReplay:
           break;
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnMenuItemFocused(GUIEngine.Control control,object data,int index)
   {
     GUIEngine.TextMenu menu=control as GUIEngine.TextMenu;
     GUIEngine.Label label=menu.GetLabel(index);
     // Child 1 of the label's parent is the highlight image that UpdateMenuAnimation also shows
     // for the selected item.
     label.Parent.GetChild(1).Visible=true;
     FloatParamData.FloatParamBlock[] blocks=menu.Tag as FloatParamData.FloatParamBlock[];
     // Only the targets (Param8, Param4, Param2) are set to π/2; UpdateMenuAnimation then moves
     // the matching current phases (Param7, Param3, Param1) toward them over later frames.
     blocks[index].Param8=MathHelper.PiOver2;
     blocks[index].Param4=MathHelper.PiOver2;
     blocks[index].Param2=MathHelper.PiOver2;
     fadeAlpha=1f;
     volume=10f;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnMenuItemUnfocused(GUIEngine.Control control,object data,int index)
   {
     GUIEngine.TextMenu menu=control as GUIEngine.TextMenu;
           // Setting the targets back to 0 lets UpdateMenuAnimation ease the item back to its rest
           // look instead of snapping.
           menu.GetLabel(index).Parent.GetChild(1).Visible=false;
     FloatParamData.FloatParamBlock[] blocks=menu.Tag as FloatParamData.FloatParamBlock[];
     blocks[index].Param8=0f;
     blocks[index].Param4=0f;
     blocks[index].Param2=0f;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void UpdateMenuAnimation(GUIEngine.Control control,int selected,float elapsed,com.talrerex.HurricaneXOL.Engine.IGameInput input)
   {
     // When ebBxRjYRKEy(144) returns false, no menu item is animated this frame.
     if(FeatureSwitches.FeatureFlags.ebBxRjYRKEy(144))
     {
       GUIEngine.TextMenu menu=control as GUIEngine.TextMenu;
       FloatParamData.FloatParamBlock[] blocks=menu.Tag as FloatParamData.FloatParamBlock[];
       // The step is elapsed times 2π; at 60 frames per second elapsed is about 0.0167, giving a
       // step of about 0.105, and the background and color phases use a third of that (about
       // 0.035).
       float step=elapsed*(float)Math.PI*2f;
       for(int item=0;item<blocks.Length;item++)
       {
         GUIEngine.Label label=menu.GetLabel(item);
         // Disabled items only get the menu's disabled colors and skip all animation, so their
         // phases stay as they were.
         if(!menu.IsEnable(item))
         {label.ColorSet=menu.DisableColor;
           continue;
         }
         GUIEngine.AdvancedImage highlight=label.Parent.GetChild(1)as GUIEngine.AdvancedImage;
         highlight.Visible=selected==item;
         Approach(ref blocks[item].Param3,blocks[item].Param4,step);
         // slide is reused below for the background region and highlight alpha, so position,
         // region and alpha move together on the Param3 phase.
         float slide=Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param3);
         // The (int) cast truncates toward zero, so a blended left of 12.9 becomes 12.
         label.Left=(int)Lerp(Enemies[menu.TagInt].LabelLeftAtRest,Enemies[menu.TagInt].LabelLeftSelected,slide);
         Approach(ref blocks[item].Param1,blocks[item].Param2,step);
         label.FontSize=(int)Lerp(Enemies[menu.TagInt].FontSizeAtRest,Enemies[menu.TagInt].FontSizeSelected,Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param1));
         // The background color phase Param7 moves at a third of the normal step, so it changes
         // more slowly than position and font size.
         Approach(ref blocks[item].Param7,blocks[item].Param8,step/3f);
         GUIEngine.AdvancedImage background=label.Parent.GetChild(0)as GUIEngine.AdvancedImage;
         background.Color=new Microsoft.Xna.Framework.Color(Enemies[menu.TagInt].BackgroundColorAtRest*(1f-Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param7))+Enemies[menu.TagInt].BackgroundColorSelected*Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param7));
         if(item==selected)
         {
           // While an item stays selected, each time Param7 reaches its target exactly, the target
           // flips between 0 and π/2, so the background color keeps pulsing between its rest and
           // selected colors.
           if(blocks[item].Param7==blocks[item].Param8)
           {
                         if(blocks[item].Param8==0f)
             {
               blocks[item].Param8=MathHelper.PiOver2;
             }
             else
             {
                              if(blocks[item].Param8==MathHelper.PiOver2)
               {
                 blocks[item].Param8=0f;
               }
             }
           }
         }
         Approach(ref blocks[item].Param9,blocks[item].Param10,step);
         Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param9);
         // The rest and selected regions are blended as Vector4 (X, Y, width, height) using the
         // same slide as the label position.
         Microsoft.Xna.Framework.Vector4 region=Enemies[menu.TagInt].BackgroundRegionAtRest*(1f-slide)+Enemies[menu.TagInt].BackgroundRegionSelected*slide;
         Microsoft.Xna.Framework.Vector2 offset=Microsoft.Xna.Framework.Vector2.Zero;
         // Convert.ToInt32 rounds to the nearest integer with halves going to even, so 10.5
         // becomes 10 and 11.5 becomes 12.
         background.LocalRegion=new Microsoft.Xna.Framework.Rectangle(System.Convert.ToInt32(region.X+offset.X),System.Convert.ToInt32(region.Y+offset.Y),System.Convert.ToInt32(region.Z),System.Convert.ToInt32(region.W));
         // The highlight alpha runs from 120 at slide 0 to 250 at slide 1; slide 0.5 gives 185.
         highlight.Alpha=(byte)(120f+130f*slide);
         Approach(ref blocks[item].Param5,blocks[item].Param6,step/3f);
         // Param5 and Param6 drive the label color blend with the same flip-on-arrival pulse as
         // the background, but for items that are not selected the target is forced to 0 every
         // frame.
         if(item==selected)
         {
           if(blocks[item].Param5==blocks[item].Param6)
           {
             if(blocks[item].Param6==0f)
             {
               blocks[item].Param6=MathHelper.PiOver2;
             }
             else
             {
               if(blocks[item].Param6==MathHelper.PiOver2)
               {
                 blocks[item].Param6=0f;
               }
             }
           }
         }
         else
         {blocks[item].Param6=0f;
         }
         float colorBlend=Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param5);
         label.ColorSet=LerpColorSet(Enemies[menu.TagInt].LabelColorsAtRest,Enemies[menu.TagInt].LabelColorsSelected,colorBlend);
         // Only the selected item draws a text shadow.
         if(item==selected)
         {label.DrawShadow=true;
         }
         else
         {label.DrawShadow=false;
         }
       }
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   private GUIEngine.LabelBase.FontColorSet LerpColorSet(GUIEngine.LabelBase.FontColorSet from,GUIEngine.LabelBase.FontColorSet to,float amount)
   {
     GUIEngine.LabelBase.FontColorSet fontColorSet=default(GUIEngine.LabelBase.FontColorSet);
     // When ebBxRjYRKEy(148) returns true, color, borderColor and shadowColor keep their default
     // values and only highLightColor is blended.
     if(FeatureSwitches.FeatureFlags.ebBxRjYRKEy(148))
     {
     }
     else
     {
           // Each channel is blended as a Vector4: with amount 0.25, the result is 75% from and
           // 25% to.
           fontColorSet.color=new Microsoft.Xna.Framework.Color(from.color.ToVector4()*(1f-amount)+to.color.ToVector4()*amount);
            fontColorSet.borderColor=new Microsoft.Xna.Framework.Color(from.borderColor.ToVector4()*(1f-amount)+to.borderColor.ToVector4()*amount);
            fontColorSet.shadowColor=new Microsoft.Xna.Framework.Color(from.shadowColor.ToVector4()*(1f-amount)+to.shadowColor.ToVector4()*amount);
     }
     fontColorSet.highLightColor=new Microsoft.Xna.Framework.Color(from.highLightColor.ToVector4()*(1f-amount)+to.highLightColor.ToVector4()*amount);
     return fontColorSet;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ResetMenuAnimation(GUIEngine.Control control,int selected)
   {
     // When ebBxRjYRKEy(152) returns false, nothing is reset.
     if(FeatureSwitches.FeatureFlags.ebBxRjYRKEy(152))
     {
       GUIEngine.TextMenu menu=null;
       if(control is GUIEngine.TextMenu)
       {
         menu=control as GUIEngine.TextMenu;
       }
       FloatParamData.FloatParamBlock[] blocks=menu.Tag as FloatParamData.FloatParamBlock[];
       for(int item=0;item<blocks.Length;item++)
       {
         GUIEngine.Label label=menu.GetLabel(item);
         // Disabled items keep their current look, unlike in UpdateMenuAnimation, which sets their
         // disabled colors.
         if(menu.IsEnable(item))
         {
           GUIEngine.AdvancedImage highlight=label.Parent.GetChild(1)as GUIEngine.AdvancedImage;
           highlight.Visible=selected==item;
           // Every current and target phase is set to the same value (π/2 for the selected item, 0
           // for the others), so UpdateMenuAnimation starts with nothing in motion.
           float phase=highlight.Visible?MathHelper.PiOver2:0f;
           blocks[item].Param3=blocks[item].Param4=phase;
           blocks[item].Param1=blocks[item].Param2=phase;
           blocks[item].Param9=blocks[item].Param10=phase;
           blocks[item].Param7=blocks[item].Param8=phase;
           blocks[item].Param5=blocks[item].Param6=phase;
           GUIEngine.AdvancedImage background=label.Parent.GetChild(0)as GUIEngine.AdvancedImage;
           float slide=Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param3);
           label.Left=(int)Lerp(Enemies[menu.TagInt].LabelLeftAtRest,Enemies[menu.TagInt].LabelLeftSelected,slide);
           // Font size is blended with slide here; that matches UpdateMenuAnimation's Param1 blend
           // because Param1 and Param3 were just set to the same phase.
           label.FontSize=(int)Lerp(Enemies[menu.TagInt].FontSizeAtRest,Enemies[menu.TagInt].FontSizeSelected,slide);
           // The text region is updated right after Left and FontSize change, using the current
           // display.
           label.UpdateTextRegion(AppHost.GameContext.GetInstance().GetDisplay());
           background.Color=new Microsoft.Xna.Framework.Color(Enemies[menu.TagInt].BackgroundColorAtRest*(1f-Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param7))+Enemies[menu.TagInt].BackgroundColorSelected*Engine.Base.FastFunctions.Instance.FastSin(blocks[item].Param7));
           label.ColorSet=LerpColorSet(Enemies[menu.TagInt].LabelColorsAtRest,Enemies[menu.TagInt].LabelColorsSelected,slide);
           Microsoft.Xna.Framework.Vector4 region=Enemies[menu.TagInt].BackgroundRegionAtRest*(1f-slide)+Enemies[menu.TagInt].BackgroundRegionSelected*slide;
           // There is no offset term here, unlike in UpdateMenuAnimation, where the offset is zero
           // anyway, so both give the same rectangle.
           background.LocalRegion=new Microsoft.Xna.Framework.Rectangle(System.Convert.ToInt32(region.X),System.Convert.ToInt32(region.Y),System.Convert.ToInt32(region.Z),System.Convert.ToInt32(region.W));
           highlight.Alpha=(byte)(120f+130f*slide);
           if(item==selected)
           {
             label.DrawShadow=true;
           }
           else
           {
             label.DrawShadow=false;
           }
         }
       }
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   [SpecialName]
   public bool IsLevelLoadFinished()
   {
     // With no load thread it reports finished; otherwise it is finished only once the thread is
     // no longer alive.
     if(levelLoadThread==null)
     return true;
     return levelLoadThread!=null&&!levelLoadThread.IsAlive;
   }
         [MethodImpl(MethodImplOptions.NoInlining)]
         [SpecialName]
         public bool IsEffectThreadFinished()
         {
           // Unlike IsLevelLoadFinished, a null effectThread counts as not finished here.
           return effectThread!=null&&!effectThread.IsAlive;
         }
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void CloseShopPanel()
         {
           storyShopPanel.Deactivate();
         }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void StartCredits()
   {
     // startState Credits is later checked by OnGameplayEntered to skip the presence update and by
     // OnLevelWon to route to FinishCredits instead of the Victory screen.
     startState=com.talrerex.HurricaneXOL.Protocols.GameStartState.Credits;
     fadeOutTimer=slideTimer;
     gameMode=com.talrerex.HurricaneXOL.Protocols.GameMode.Story;
     // Story mode and single-player arena mode are set before ChangeScene, so the level loaded
     // through OnLevelSelected starts with them.
     arena.SetPlayerMode(false);
     ChangeScene(0.25f,0.25f,false,Microsoft.Xna.Framework.Vector3.Zero,OnLevelSelected,FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6526));
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnConfirmReset(bool confirmed)
   {
     // Nothing is cleared unless the player confirmed.
     if(confirmed)
     {
           victoryScreen.Deactivate();
       achievementListScreen.ForgetGainedAchievements();
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ShowPauseMenu()
   {
     // The first duration, 0.8, is longer than the 0.25 the other ChangeScene calls here use, and
     // openLobbyCallback runs when the change completes.
     ChangeScene(0.8f,0.25f,false,Microsoft.Xna.Framework.Vector3.Zero,openLobbyCallback,null);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ResumeFromSave()
   {
     ChangeScene(0.25f,1f,false,Microsoft.Xna.Framework.Vector3.Zero,enterNextPhaseCallback,null);
     // The save thread is cleared after the scene change is queued, so IsLevelLoadFinished
     // reports true again.
     levelLoadThread=null;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void FinishCredits(object state)
   {
     // The level is ended and the movie music stopped before enterNextPhaseCallback, which moves
     // to the NextPhase chosen in OnLevelWon.
     arena.EndCurrentLevel(true);
     engineHost.StopMovieMusic();
     enterNextPhaseCallback(state);
   }
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void OnLevelWon()
         {
           // When ebBxRjYRKEy(156) returns false, a win leaves the state unchanged.
           if(FeatureSwitches.FeatureFlags.ebBxRjYRKEy(156))
           {
             if(startState==com.talrerex.HurricaneXOL.Protocols.GameStartState.Credits)
             {
               // After credits, players go to Title if the game was never marked finished and to
               // MainMenu otherwise; OnLevelEndTransition sets that mark before the Ending phase.
               if(!LeaderboardClient.WasGameFinished())
               {NextPhase=GameStates.GamePhase.Title;
               }
               else
               {
                 NextPhase=GameStates.GamePhase.MainMenu;
               }
               ChangeScene(0.25f,0.25f,false,Microsoft.Xna.Framework.Vector3.Zero,new Callbacks.ActionHandler(FinishCredits),null);
               return;
             }
             // The current track and all sounds are stopped before the crossfade, so the victory
             // track starts from silence.
             AppHost.GameContext.GetInstance().Music.StopTrack();
             AppHost.GameContext.GetInstance().StopAll();
             AppHost.GameContext.GetInstance().Music.CrossfadeTo(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(6538));
             ChangeState(GameStates.GamePhase.Victory);
             // Virtual gamepad state is cleared so input held at the moment of winning does not
             // act on the Victory panel.
             com.talrerex.HurricaneXOL.Protocols.Input.VirtualGamePadManager.Instance.ClearState();
             victoryScreen.ShowPanel(0,false,true);
             isFading=true;
           }
         }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void OnLevelLost()
   {
     // The loss follows the normal win path in order: stop sounds, start music, change state, show
     // the panel, then set isFading.
     AppHost.GameContext.GetInstance().StopAll();
     uiSound.UIPlayLoseMusic();
     ChangeState(GameStates.GamePhase.Defeat);
     achievementTracker.ShowPanel(0,false,true);
     isFading=true;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void UpdateCutscene(float elapsed)
   {
     if(isScriptedCutscene)
     {scriptedCutscenePlayer.AdvanceCutscene(elapsed);
     return;}
     standardCutscenePlayer.AdvanceCutscene(elapsed);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void ReturnToPlay(bool playSound)
   {
     if(playSound)
     {
       // The confirm sound plays only when asked for, before the scene change is queued.
       uiSound.PlaySound(null,GameConstant.UISoundConfirm,0);
     }
     ChangeScene(0.25f,1f,false,Microsoft.Xna.Framework.Vector3.Zero,enterNextPhaseCallback,null);
     // The loading bar is set to 100% right after the change is queued.
     loadingScreen.SetPercent(100);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void PlayStandardCutscene(string name,Callbacks.ActionHandler onFinished)
   {
     // When the save data's CutScene setting is off, nothing is loaded and onFinished runs at once
     // with a null state.
     if(!AppHost.GameContext.GetInstance().GameSaveData.CutScene)
     {
       onFinished(null);
       return;
     }
     standardCutscenePlayer.LoadCutscene(name);
     // The flag is cleared before starting, so DrawCutscene and UpdateCutscene route to the
     // standard player from the first frame.
     isScriptedCutscene=false;
     SetLoading(false);
     standardCutscenePlayer.StartCutscene(onFinished);
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public bool TryPlayScriptedCutscene(string name, Callbacks.ActionHandler onFinished)
   {
     // The CutScene save setting is not checked here; when loading fails, false is returned and
     // isScriptedCutscene keeps its old value.
     if(!scriptedCutscenePlayer.TryLoadScriptedCutscene(name))
     return false;
     isScriptedCutscene=true;
     scriptedCutscenePlayer.StartCutscene(onFinished);
     return true;
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   public void PlayLevelCutscene(Callbacks.ActionHandler onFinished)
   {
     if(!string.IsNullOrEmpty(GetCurrentLevelInfo().ScriptedCutscene))
     {
       // If the scripted cutscene fails, the standard one is tried; with none, onFinished runs
       // at once.
       if(TryPlayScriptedCutscene(GetCurrentLevelInfo().ScriptedCutscene,onFinished))
       return;
       if(string.IsNullOrEmpty(GetCurrentLevelInfo().StandardCutscene))
       {
         onFinished(null);
         return;
       }
     }
     // Reached when the level has no scripted cutscene, or when the scripted one failed and a
     // standard name exists.
     if(!string.IsNullOrEmpty(GetCurrentLevelInfo().StandardCutscene))
     {
       PlayStandardCutscene(GetCurrentLevelInfo().StandardCutscene,onFinished);
     }
   }
   [MethodImpl(MethodImplOptions.NoInlining)]
   private void OnLevelEndTransition(object state)
   {
     if(FeatureSwitches.FeatureFlags.ebBxRjYRKEy(160))
     {
            // Only the final level sets the save's completion flag.
            if(cameraView.IsFinalLevel)
       {
              AppHost.GameContext.GetInstance().GameSaveData._iscomplete=true;
         // When OpensLevelsOneByOne() returns true on fadeOutTimer, the game is marked finished
         // and the Ending phase is queued after a 0.25 fade-in; otherwise it follows the same
         // Versus or continue routing as other levels.
         if(fadeOutTimer.OpensLevelsOneByOne())
         {
           StopWinLoseMusic();
           LeaderboardClient.SetGameFinished(true);
           PlayFadeIn(0.25f,false,Microsoft.Xna.Framework.Vector3.Zero);QueueTransition(null,GameStates.GamePhase.Ending);
         }
         else
             {
           if(gameMode==com.talrerex.HurricaneXOL.Protocols.GameMode.Vs)
           {
             NextPhase=GameStates.GamePhase.VersusResult;
             // Zero-length fades make the switch to the Versus result screen immediate.
             ChangeScene(0f,0f,false,Microsoft.Xna.Framework.Vector3.Zero,enterNextPhaseCallback,null);
             return;
           }QueueTransition(continueAfterResultCallback,currentPhase);}
       }
       else
       {if(gameMode==com.talrerex.HurricaneXOL.Protocols.GameMode.Vs)
         {
           // Same Versus routing as the final-level branch, without touching the save's completion
           // flag.
           NextPhase=GameStates.GamePhase.VersusResult;
           ChangeScene(0f,0f,false,Microsoft.Xna.Framework.Vector3.Zero,enterNextPhaseCallback,null);
           return;
         }
         // Other modes queue continueAfterResultCallback with the current phase.
         QueueTransition(continueAfterResultCallback,currentPhase);
       }
     }
   }
  }
}
